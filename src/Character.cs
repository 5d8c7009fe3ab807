/*
 * Represents a playable character read from XML. Its level, price and upgrade state are worked out
 * on each read from PlayerProfile, ZoneManager and CharacterManager. Levels run from 1 to 6 and
 * index CharacterAttributeManager.AllAttributes at level minus one.
 */
using System;
using System.Xml.Serialization;
using Holoville.HOTween;

using P31RestKit.Data.TinyDB;

public class Character
{
    public string Name;
    public string CharacterAtlas;
    public int DefaultLevel;
    public string Quote;
    public string ProductId;
    public int Coins;
    public string EggAtlas;
    public string TrapAtlas;

    [XmlIgnore]
    public int CurrentLevel
    {
        get
        {
            // A character that has not been bought reports its DefaultLevel.
            return IsPurchased ? PlayerProfile.GetCharacterLevel(Name) : DefaultLevel;
        }
    }
    [XmlIgnore]
    public StoreItem _StoreItem
    {
        get
        {
            // No ProductId means no store item.
            return ProductId == null ? null : Store.GetStoreItemByIdentifier(ProductId);
        }
    }
    [XmlIgnore]
    public CharacterAttribute CurrentAttributes
    {
        get
        {
            // Level 1 reads AllAttributes[0].
            return CharacterAttributeManager.AllAttributes[CurrentLevel - 1];
        }
    }
    [XmlIgnore]
    public CharacterAttribute UpgradeAttributes
    {
        get
        {
            return IsUpgradeable ? CharacterAttributeManager.AllAttributes[UpgradeToLevel - 1] : null;
        }
    }
    public int Gems
    {
        get
        {
            int numCoins = 0;

            if (IsOnlyGemPurchase)
            {
                // Example: the highest owned level is 2 and DefaultLevel is 4, so the loop adds
                // the Coins of the first character at level 3 and the first at level 4, then
                // converts that total to gems. With nothing owned, counting starts at level 1.
                int maxLevel = (CharacterManager.PurchasedCharacters != null && CharacterManager.PurchasedCharacters.Count > 0) ? CharacterManager.HighestCharacterLevelOwned : 0;
                maxLevel++;

                int labelLevel = 0;
                while (maxLevel <= DefaultLevel)
                {
                    labelLevel += Util.FirstOrDefault(CharacterManager.AllCharacters, c => c.DefaultLevel == maxLevel).Coins;
                    maxLevel++;
                }

                numCoins = MonetaryExchange.Convert("Coin", "Gems", labelLevel);
            }

            return numCoins;
        }
    }
    [XmlIgnore]
    public int UpgradeCoins
    {
        get
        {
            return IsUpgradeable ? CharacterManager.GetCharacterUpgradeCost(UpgradeToLevel) : 0;
        }
    }
    [XmlIgnore]
    public bool IsPurchased
    {
        get
        {
            return PlayerProfile.IsCharacterPurchased(Name);
        }
    }
    [XmlIgnore]
    public bool IsUpgradeable
    {
        get
        {
            // Upgrading needs ownership, a current zone above the current level, and a level below
            // the cap of 6.
            return IsPurchased && ZoneManager.CurrentZoneNumber > CurrentLevel && CurrentLevel != 6;
        }
    }
    [XmlIgnore]
    public int UpgradeToLevel
    {
        get
        {
            // The target is the current zone number, capped at 6.
            return IsUpgradeable ? UnityEngine.Mathf.Min(6, ZoneManager.CurrentZoneNumber) : 0;
        }
    }
    [XmlIgnore]
    public bool IsOnlyGemPurchase
    {
        get
        {
            // Characters whose DefaultLevel is above the current zone can only be bought with
            // gems.
            return DefaultLevel > ZoneManager.CurrentZoneNumber;
        }
    }
}
