/*
 * Turns weighted decision lists into cumulative integer ranges and picks from them at random.
 * ProbabilityFunction and the two power helpers lay the weights end to end, dividing each by ten
 * and rounding, so each entry owns a slice (min, max]. GetDecision draws a number and returns the
 * entry whose slice holds it. GetTargetDistance looks up that entry's distance, and
 * GetDecisionTargetDistance chains the two calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GenericAiInterface
{
	public const int m_iRandomSeed = 1;

	public static List<MinMax> ProbabilityFunction (List<DecisionStruct> listOfDecision)
	{
		List<MinMax> probabilityList = new List<MinMax> ();

		int min = 0;

		for (int i = 0; i < listOfDecision.Count; i++)
		{
			// Weights 50, 30 and 20 give the slices (0,5], (5,8] and (8,10]. A zero weight makes
			// min equal max, which is an empty slice.
			int max = min + Mathf.RoundToInt (10 * listOfDecision [i].waitage / 100);
			probabilityList.Add (new MinMax (listOfDecision[i].decision, min, max, listOfDecision[i].distance));
			min = max;
		}

		return probabilityList;
	}

	public static List<MinMax> ProbabilityFunction (List<DecisionStruct> listOfDecision, List<DecisionStruct> addUpList)
	{
		List<MinMax> probabilityList = new List<MinMax> ();

		int min = 0;

		for (int i = 0; i < listOfDecision.Count; i++)
		{
			float waitage = listOfDecision[i].waitage;
			// Entries in addUpList beyond the end of listOfDecision are ignored.
			if (i < addUpList.Count)
			{
				waitage += addUpList[i].waitage;
			}

			int max = min + Mathf.RoundToInt (10 * waitage / 100);
			probabilityList.Add (new MinMax (listOfDecision[i].decision, min, max, listOfDecision[i].distance));
			min = max;
		}

		return probabilityList;
	}

	//SortedList is used to get the placement of decision above the rest
	public static List<DecisionStruct> GetSortedDecisionList (List<DecisionStruct> decisionList)
	{
		SortedList<Decision,DecisionStruct> sortedList = new SortedList<Decision,DecisionStruct> ();
		
		if (decisionList.Count > 0)
		{
			for (int i = 0; i < decisionList.Count; i++)
			{
				// SortedList.Add throws on a repeated decision. The caller's list is cleared and
				// refilled in key order.
				sortedList.Add (decisionList[i].decision, decisionList[i]);
			}
		}
		decisionList.Clear ();
		decisionList.AddRange (sortedList.Values);
		return decisionList;
	}

	public static float CalculateTotalWaitage (List<DecisionStruct> listOfDecision)
	{
		float waitage = 0;
		if (listOfDecision.Count > 0)
		{
			for (int i = 0; i < listOfDecision.Count; i++)
			{
				waitage += listOfDecision[i].waitage;
			}
		}
		return waitage;
	}
	
	public static Decision GetDecision (List<MinMax> minmaxList)
	{
		int rangeEnd;
		int random;
		rangeEnd = minmaxList [minmaxList.Count - 1].max + 1;

		// Integer Random.Range excludes rangeEnd, so slices up to 10 give a draw from 0 to 10. A
		// draw of 0 matches no slice and yields Missed. An empty list throws.
		random = UnityEngine.Random.Range (0, rangeEnd);

		foreach (MinMax mm in minmaxList)
		{
			if (random > mm.min && random <= mm.max && mm.min != mm.max)
			{
				return mm.decision;
			}
		}
		
		return Decision.Missed;
	}
	
	public static float GetTargetDistance (Decision dec, List<MinMax> minmaxList)
	{
		foreach(MinMax mm in minmaxList)
		{
			if(mm.decision == dec)
			{
				return mm.distance;
			}
		}
		// Returned when no entry carries dec.
		return 0;
	}
	
	public static DecisionMakingPoint GetDecisionTargetDistance (DecisionMakingPoint dec, List<MinMax> minmaxList)
	{
		dec.m_Decision = GetDecision(minmaxList);
		dec.m_TargetDistance = GetTargetDistance(dec.m_Decision,minmaxList);
		return dec;
	}
	
	public static void PowerUpCollectionList (List<Power> listOfPowers)
	{
		int min = 0;
		
		for (int i = 0; i < listOfPowers.Count; i++)
		{
			int max = min + Mathf.RoundToInt (10 * listOfPowers[i].m_fWaitage / 100);
			listOfPowers[i].m_fMin = min;
			listOfPowers[i].m_fMax = max;
			min = max;
		}
	}
	
	public static void PowerDecisionList (List<PowerDecisonProbability> listOfPowerProb)
	{
		for (int j = 0; j < listOfPowerProb.Count; j++)
		{
			// min restarts at zero for each probability list, so each list's slices are
			// independent.
			int min = 0;
			PowerDecisonProbability PowerProb = listOfPowerProb[j];
			
			for (int i = 0; i < PowerProb.m_PowerList.Count; i++)
			{
				int max = min + Mathf.RoundToInt (10 * PowerProb.m_PowerList[i].m_fWaitage / 100);
				PowerProb.m_PowerList[i].m_fMin = min;
				PowerProb.m_PowerList[i].m_fMax = max;
				min = max;
			}
		}
	}
}
