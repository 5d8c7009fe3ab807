/*
 * Loads character attributes lazily: the first read of Attributes or AllAttributes runs Load. Load
 * deserializes AIAttributes1, AIAttributes2 and so on until a resource comes back null or throws.
 * AllAttributes keeps load order, so index 0 is level 1, and Attributes maps each resource name to
 * the same objects.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using P31RestKit.Data.TinyDB;

public class CharacterAttributeManager
{
    /// <summary>
    /// {0} is filled with a 1-based index.
    /// </summary>
    private static readonly string ATTRIBUTE_RESOURCE_FORMAT = "AIAttributes{0}";
    private static Dictionary<string, CharacterAttribute> _Attributes;
    private static List<CharacterAttribute> _AllAttributes;

    public static Dictionary<string, CharacterAttribute> Attributes
    {
        get
        {
            if (_Attributes == null)
            {
                Load();
            }

            return _Attributes;
        }
    }

    public static List<CharacterAttribute> AllAttributes
    {
        get
        {
            if (_AllAttributes == null)
            {
                Load();
            }

            return _AllAttributes;
        }
    }

    public static CharacterAttribute CurrentCharacterAttributes
    {
        get
        {
            return PlayerProfile.CurrentCharacter.CurrentAttributes;
        }
    }

    /// <summary>
    /// Reads one named resource and does not add it to either cache.
    /// </summary>
    public static CharacterAttribute GetAttirbutesFromResource(string resourceName)
    {
        return Util.DeSerializeFromResource<CharacterAttribute>(resourceName);
    }

    public static void Load()
    {
        _AllAttributes = new List<CharacterAttribute>();
        _Attributes = new Dictionary<string, CharacterAttribute>();

        int index = 1;
        bool loading = true;
        // Loading stops at the first gap: if resources 1, 2 and 4 exist, only 1 and 2 are loaded.
        while (loading)
        {
            try
            {
                string attributeResource = string.Format(ATTRIBUTE_RESOURCE_FORMAT, index);
                CharacterAttribute attribute = Util.DeSerializeFromResource<CharacterAttribute>(attributeResource);

                if (attribute != null)
                {
                    _Attributes.Add(attributeResource, attribute);
                    _AllAttributes.Add(attribute);
                    index += 1;
                }
                else
                {
                    loading = false;
                }
            }
            catch (Exception)
            {
                // Any exception also just ends the loop, and whatever was already loaded is kept.
                loading = false;
            }
        }
    }
}
