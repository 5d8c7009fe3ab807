/*
 * Holds the integer Speed, Power and Resilience ratings attached to each CharacterAttribute.
 */
using System.Xml.Serialization;

public class CharacterAttributeSummary
{
    public int Speed;
    public int Power;
    public int Resilience;
}
