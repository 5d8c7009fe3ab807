/*
 * Converts amounts between currencies using price-point blocks read from an XML resource, and
 * spends gems to buy coins or trophies. The table is loaded on first use of Currencies. Convert
 * finds the source currency, and Currency.ConvertToSecondary matches, interpolates or extrapolates
 * between that currency's blocks for the target. Buy uses Convert to get a gem price, then takes
 * the gems from the player profile and credits it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;

public class MonetaryExchange
{
    static MonetaryExchange _Instance;

    [XmlArrayAttribute("Currencies")]
    public List<Currency> Currency;

    /// <summary>
    /// Loads the table on first access; later calls reuse the same instance.
    /// </summary>
    public static List<Currency> Currencies
    {
        get
        {
            if(_Instance == null)
            {
                Load();
            }

            return _Instance.Currency;
        }
    }

    static void Load()
    {
        _Instance = Util.DeSerializeFromResource<MonetaryExchange>("MonetaryExchange");
    }

    public static Currency GetCurrencyByType(string type)
    {
        return Currencies.FirstOrDefault(c => c.Type == type);
    }

    public static int Convert(string fromCurrency, string toCurrency, int value)
    {
        Currency primaryCurrency = GetCurrencyByType(fromCurrency);

        if(primaryCurrency != null)
        {
            return primaryCurrency.ConvertToSecondary(value, toCurrency);
        }

        // int.MinValue marks an unknown source currency, and Buy checks for it before charging.
        return int.MinValue;
    }

    public static bool Buy(string currencyType, int value)
    {
        bool bSuccess = false;

        int priceInGems = Convert(currencyType, CurrencyType.Gems, value);

        // Nothing is charged, credited or logged when the conversion failed or the player has too
        // few gems.
        if(priceInGems != int.MinValue && PlayerProfile.CurrentGems >= priceInGems)
        {
            PlayerProfile.CurrentGems -= priceInGems;

            // Coin and Trophy are the only types credited in this switch.
            switch(currencyType)
            {
                case CurrencyType.Coin:
                    PlayerProfile.Coins += value;

                break;

                case CurrencyType.Trophy:
                    
                    PlayerProfile.CurrentTrophies += value;

                break;
            }

            bSuccess = true;

            AppEvent.SaveEvent(CurrencyType.Gems, priceInGems, currencyType, value, Util.CurrentUTCTimestamp, string.Empty);
        }

        return bSuccess;
    }
}

public class Currency
{
    public string Type;
    public List<CurrencyBlock> Blocks;

    public int ConvertToSecondary(int primaryValue, string secondaryCurrency)
    {
        var query = from b in Blocks
                    where b.SecondaryCurrencyType == secondaryCurrency
                        select b;

        // If several blocks share the exact amount, the first one in list order wins.
        var exactCurrentBlock = query.FirstOrDefault(b => b.PrimaryValue == primaryValue);

        if(exactCurrentBlock != null)
        {
            return exactCurrentBlock.SecondaryValue;
        }
        else if(query.Count(b => b.PrimaryValue < primaryValue) == 0)
        {
            // When no block lies below the amount, the result is the smallest SecondaryValue among
            // the blocks, chosen by SecondaryValue rather than by PrimaryValue.
            return query.OrderBy(b => b.SecondaryValue).FirstOrDefault().SecondaryValue;
        }
        else if(query.Count(b => b.PrimaryValue > primaryValue) == 0)
        {
            // Above the highest block, that block's average rate is extended: blocks 100→10 and
            // 500→40 give 700 → 40 + round(200 × 0.08) = 56.
            var highest = query.OrderByDescending(b => b.PrimaryValue).First();

            float ratio = (float)highest.SecondaryValue / (float)highest.PrimaryValue;

            return highest.SecondaryValue + (int)Mathf.Round((primaryValue - highest.PrimaryValue) * ratio);
        }
        else
        {
            var lower = query.Where(b => b.PrimaryValue < primaryValue).OrderByDescending(b => b.PrimaryValue).First();
            var higher = query.Where(b => b.PrimaryValue > primaryValue).OrderBy(b => b.PrimaryValue).First();

            float diff = primaryValue - lower.PrimaryValue;

            // Between two blocks the value is interpolated linearly, with ratio measured in
            // primary units per secondary unit. With 100→10 and 500→40, an amount of 300 gives
            // diff 200 and ratio 400/30, so 200 / 13.33 = 15 and the result is 25.
            float ratio = (float)(higher.PrimaryValue - lower.PrimaryValue) / (float)(higher.SecondaryValue - lower.SecondaryValue);

            int newSecondaryValue = (int)Mathf.Round(diff / ratio) + lower.SecondaryValue;

            return newSecondaryValue;
        }
    }
}

/// <summary>
/// One price point: PrimaryValue of the owning currency is worth SecondaryValue of
/// SecondaryCurrencyType.
/// </summary>
public class CurrencyBlock
{
    public int PrimaryValue;
    public string SecondaryCurrencyType;
    public int SecondaryValue;
}

/// <summary>
/// Currency type names, matched case-sensitively against Currency.Type and
/// CurrencyBlock.SecondaryCurrencyType.
/// </summary>
public class CurrencyType
{
    public const string Gems = "Gems";
    public const string Trophy = "Trophy";
    public const string Coin = "Coin";
    public const string Time = "Time";
    public const string Dollar = "Dollar";
}
