using UnityEngine;
using P31RestKit.Data.TinyDB;

public class EnergyManager : MonoBehaviour
{
    public UILabel m_CurrentEnergyPoints;
    public UILabel m_Timer;
    private bool m_bNeedToUpdateEnergy;
	// Use this for initialization
	void Start ()
    {
        Refresh();
	}
	
	// Update is called once per frame
	void Update ()
    {
	    if(m_bNeedToUpdateEnergy)
        {
            // Time until the next point: the last refill time plus TimeToRefill minutes, minus
            // now.
            System.TimeSpan timeDiff = (PlayerProfile.LastEnergyRefillTime.AddMinutes(PlayerProfile.TimeToRefill) - System.DateTime.Now);
            if (timeDiff.TotalSeconds <= 0)
            {
                // Adds one point for the period that has just ended plus one for each whole
                // further period. Example: refill 10, 25 minutes past gives 2 + 1 = 3. The refill
                // time moves on by those whole periods, as EnergyBarScript does.
                int points = (int)System.Math.Abs((timeDiff.TotalMinutes / PlayerProfile.TimeToRefill)) + 1;
                PlayerProfile.CurrentEnergyPoints += points;
                PlayerProfile.LastEnergyRefillTime = PlayerProfile.LastEnergyRefillTime.AddMinutes(points * PlayerProfile.TimeToRefill);
                // Stops at the maximum; below it, the count label is not refreshed here.
                if (PlayerProfile.CurrentEnergyPoints >= PlayerProfile.MaxEnergyPoints)
                {
                    PlayerProfile.CurrentEnergyPoints = PlayerProfile.MaxEnergyPoints;
                    m_CurrentEnergyPoints.text = PlayerProfile.CurrentEnergyPoints.ToString();
                    m_Timer.text = "Full";
                    m_bNeedToUpdateEnergy = false;

                }
            }
            else
            {
                // Minutes:seconds of the TimeSpan, so an hour or more drops the hours.
                m_Timer.text = string.Format("{0}:{1:00}", timeDiff.Minutes, timeDiff.Seconds);
            }
        }
	}

    public void Refresh()
    {
        m_CurrentEnergyPoints.text = PlayerProfile.CurrentEnergyPoints.ToString();
        // The timer runs only while below the maximum.
        if (PlayerProfile.CurrentEnergyPoints < PlayerProfile.MaxEnergyPoints)
        {
            m_bNeedToUpdateEnergy = true;
        }
        else
        {
            m_bNeedToUpdateEnergy = false;
            m_Timer.text = "Full";
        }
    }
}
