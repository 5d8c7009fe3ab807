using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// **************Class Info******
/// Manager Multiple Decisions
/// </summary>
public class DecisionManager
{
    System.Random _Random;
    public List<DecisionStruct> Decisions;

    public DecisionManager()
    {
        _Random = new System.Random();
    }

    public DecisionManager(List<DecisionStruct> decisionsList) : this()
    {
        Decisions = decisionsList;
    }
    /// <summary>
    /// Get the Total Weightage
    /// </summary>
    int TotalWeightage
    {
        get
        {
            int totalsum = 0;
            foreach (DecisionStruct decision in Decisions)
            {
                // Each weight is truncated to an int before summing, so fractional weights add
                // nothing.
                totalsum += (int)decision.waitage;
            }
            return totalsum;
        }
    }
    /// <summary>
    /// take the decision for a point on the basis of probabilty
    /// </summary>
    /// <param name="dmp">point on which decision is to be made</param>
    public void TakeDecision(DecisionMakingPoint dmp)
    {
        // Draws a value in [0, TotalWeightage) and maps it through the cumulative weights, so each
        // decision's chance follows its share of the total.
        dmp.m_Decision = GetDecision(_Random.Next(TotalWeightage));
        // The distance is looked up by decision value, so when two entries share a decision the
        // first entry's distance is used.
        dmp.m_TargetDistance = GetDistance(dmp.m_Decision);
    }


    #region Decision
    /// <summary>
    /// Walks the running sum of weights and returns the first decision whose cumulative weight
    /// exceeds the value. With weights 30 and 70, values 0 to 29 give the first decision and 30 to
    /// 99 give the second.
    /// </summary>
    Decision GetDecision(int value)
    {
        if (Decisions.Count > 0)
        {
            int i = 0;
            int add = (int)Decisions[i].waitage;
            while (i < Decisions.Count)
            {
                if (value < add)
                {
                    return Decisions[i].decision;
                }
                else
                {
                    i++;
                    add += (int)Decisions[i].waitage;
                }
            }
        }
        // An empty list falls through to Missed.
        return Decision.Missed;
    } 
    #endregion

    float GetDistance(Decision decision)
    {
        foreach(DecisionStruct ds in Decisions)
        {
            if (ds.decision == decision)
                return ds.distance;
        }
        // A decision with no matching entry gives a target distance of zero.
        return 0;
    }
}
