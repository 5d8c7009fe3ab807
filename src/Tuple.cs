using UnityEngine;

/// <summary>
/// A mutable pair. The owned characters are kept as Tuple&lt;string, int&gt; (name, level) and
/// stored through ToString, "Name:Level", which GetCharacterFromString reads back.
/// </summary>
public class Tuple<T1, T2>
{
    private const char _SEPARATOR = ':';

    public T1 First { get; set; }
    public T2 Second { get; set; }

    public Tuple(T1 first, T2 second)
    {
        First = first;
        Second = second;
    }

    public override string ToString()
    {
        return First + _SEPARATOR.ToString() + Second;
    }

    /// <summary>
    /// Parses "Name:Level" as ToString writes it. The name may hold spaces; the level follows the
    /// last separator and reads 0 when missing or not a number.
    /// </summary>
    public static Tuple<string, int> GetCharacterFromString(string value)
    {
        if (value == null)
        {
            return null;
        }

        int separatorIndex = value.LastIndexOf(_SEPARATOR);
        if (separatorIndex < 0)
        {
            return new Tuple<string, int>(value, 0);
        }

        int level;
        if (!int.TryParse(value.Substring(separatorIndex + 1), out level))
        {
            level = 0;
        }
        return new Tuple<string, int>(value.Substring(0, separatorIndex), level);
    }
}
