/*
 * Carries one weighted AI choice read from XML: a decision, a weight and a target distance.
 * DecisionManager truncates the weights to int when it sums them. MinMax pairs a decision with an
 * integer range and a distance.
 */
using System.Xml.Serialization;

[System.Serializable]
public class DecisionStruct
{
    [XmlElement("Decision")]
    public Decision decision;
    [XmlElement("Waitage")]
    public float waitage;
    [XmlElement("Distance")]
    public float distance;

    public DecisionStruct() { }
    public DecisionStruct(Decision dec, float fwaitage, float fdistance)
    {
        decision = dec;
        waitage = fwaitage;
        distance = fdistance;
    }
}

[System.Serializable]
public class MinMax
{
    public Decision decision;
    public int min;
    public int max;
    public float distance;

    public MinMax(Decision localDecision, int localMin, int localMax, float targetDistance)
    {
        decision = localDecision;
        min = localMin;
        max = localMax;
        distance = targetDistance;
    }
}
