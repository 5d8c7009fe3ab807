/*
 * Loads the character roster from the "Characters" resource on first access and answers lookups
 * over it. AllCharacters has six slots ordered by a fixed name list, and Characters is keyed by
 * atlas name. Purchase state, levels and costs come from each Character's own properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using P31RestKit.Data.TinyDB;

public class CharacterManager
{
    static List<Character> _AllCharacters;
    static Dictionary<string, Character> _Characters;

    public static List<Character> AllCharacters
    {
        get
        {
            if (_AllCharacters == null)
            {
                Load();
            }

            return _AllCharacters;
        }
    }

    public static Dictionary<string, Character> Characters
    {
        get
        {
            if (_Characters == null)
            {
                Load();
            }

            return _Characters;
        }
    }

    public static List<Character> PurchasedCharacters
    {
        get
        {
            // Filtered again on every call.
            return AllCharacters.FindAll(c => c.IsPurchased);
        }
    }

    public static int HighestCharacterLevelOwned
    {
        get
        {
            int level = 0;
            foreach (var c in PurchasedCharacters)
            {
                // The result is 0 when nothing is owned.
                level = UnityEngine.Mathf.Max(level, c.CurrentLevel);
            }

            return level;
        }
    }

    public static int CharacterPurchaseCancelCount
    {
        get
        {
            return LocalStorage.Instance.GetIntOrDefault("character_purchase_cancel");
        }
        set
        {
            LocalStorage.Instance.SetInt("character_purchase_cancel", value);
        }
    }

    public static void Load()
    {
        // A name's position in this list decides its slot in AllCharacters.
        List<string> ordering = new List<string>
        {
            "Santa", // Level 1
            "Bruce", // Level 2
            "Wonder Kona",  // Level 3
            "Tiny Jones",   // Level 4
            "Princess Sally", // Level 5
            "Pirate Rex" // Level 6
        };

        List<Character> allCharacters = Util.DeSerializeFromResource<List<Character>>("Characters");

        // Six null slots are filled in first so the loop can assign by index; a slot whose name is
        // absent from the resource stays null.
        _AllCharacters = new List<Character>() { null, null, null, null, null, null };
        _Characters = new Dictionary<string, Character>();

        foreach (Character character in allCharacters)
        {
            _AllCharacters[ordering.IndexOf(character.Name)] = character;
            // Dictionary.Add throws if two characters share an atlas name.
            _Characters.Add(character.CharacterAtlas, character);
            Util.Log("[CHARACTER] " + ordering.IndexOf(character.Name) + " " + character.Name);
        }
    }

    public static int GetCharacterUpgradeCost(int level)
    {
        var characters = GetCharactersWithLevel(level);
        // Example: level characters costing 500 and 300 coins give 300, the cheapest.
        characters.Sort((x, y) => x.Coins.CompareTo(y.Coins));

        return characters[0].Coins;
    }

    public static List<Character> GetCharactersWithLevel(int level)
    {
        return Util.FilterList(AllCharacters, c => c.DefaultLevel == level);
    }

    public static Character GetCharacterByName(string characterName)
    {
        // Returns the first exact-name match, using string.Compare's default case-sensitive
        // comparison.
        return Util.FirstOrDefault(AllCharacters, c => (0 == string.Compare(c.Name, characterName)));
    }

    public static Character GetCharacterByProductid(string productId)
    {
        return Util.FirstOrDefault(AllCharacters, c => (0 == string.Compare(c.ProductId, productId)));
    }
}
