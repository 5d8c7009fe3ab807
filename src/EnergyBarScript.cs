/*
 * Shows the player's energy as a row of slot objects and grants time-based refills while the bar
 * exists. Refresh sets which slots are visible and whether energy is below max. While that flag is
 * set, Update adds one point per elapsed refill period, counted from LastEnergyRefillTime. Refresh
 * also runs when the EnergyRefilled message arrives.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

//------------------------------------------------------------------------------
// EnergyBarScript : 
//------------------------------------------------------------------------------
public class EnergyBarScript : MonoBehaviour
{
    public GameObject           m_EnergyBarBG;
    public List<GameObject>     m_EnergyPointsList;
    
    /// <summary>
    /// True while energy is below max. Refresh sets it, and Update clears it once energy reaches
    /// max.
    /// </summary>
    private bool m_bNeedToUpdateEnergy;

    void Start()
    {
        Messenger.AddListener<string>("EnergyRefilled", EnergyRefilled);
        Refresh();
    }
    
    void Update()
    {
        if( m_bNeedToUpdateEnergy )
        {
            // Time left until the next point; it turns negative once that point is due.
            TimeSpan refillTime = PlayerProfile.LastEnergyRefillTime.AddMinutes( PlayerProfile.TimeToRefill ) - DateTime.Now;
            if( refillTime.TotalSeconds <= 0)
            {
                // Counts the elapsed periods. With TimeToRefill 10 and the refill due 15 minutes
                // ago, |−15/10| = 1.5 truncates to 1, plus 1 for the period that came due, giving
                // 2 points. The refill time then moves 20 minutes forward, keeping the 5 minutes
                // already run toward the next point.
                int energyToAdd             = ( int )Math.Abs(refillTime.TotalMinutes / PlayerProfile.TimeToRefill ) + 1;
                PlayerProfile.CurrentEnergyPoints  += energyToAdd;
                PlayerProfile.LastEnergyRefillTime  = PlayerProfile.LastEnergyRefillTime.AddMinutes( energyToAdd * PlayerProfile.TimeToRefill );
                
                // At or over max, energy is capped and the clock is reset to now, so time spent at
                // full does not count.
                if( PlayerProfile.CurrentEnergyPoints >= PlayerProfile.MaxEnergyPoints )
                {
                    PlayerProfile.LastEnergyRefillTime  = DateTime.Now;
                    PlayerProfile.CurrentEnergyPoints   = PlayerProfile.MaxEnergyPoints;
                    m_bNeedToUpdateEnergy               = false;
                }
                
                Refresh();
            }
        }
    }
    
    public void Refresh()
    {
        if( PlayerProfile.CurrentEnergyPoints < PlayerProfile.MaxEnergyPoints )
        {
            m_bNeedToUpdateEnergy = true;
        }else
        {
            m_bNeedToUpdateEnergy = false;
        }
        
        int currentEnergy = PlayerProfile.CurrentEnergyPoints;
        int currentSlot = 0;
        // Slot i shows while i is below current energy: with 3 points and 5 slots, slots 0 to 2
        // show.
        foreach (GameObject energyPoint in m_EnergyPointsList )
        {
            if (currentSlot < currentEnergy )
            {
                energyPoint.SetActive(true);
            }else
            {
                energyPoint.SetActive(false);
            }           
            currentSlot++;
        }
    }
    
    private void EnergyRefilled( string message)
    {
        Refresh();
    }
    
    public void ShowEnergyDropAnimation()
    {
        //Get Point to animate
        GameObject pointToDrop = null;
        // Scans back from the last slot to find the highest lit one. If none is lit, no animation
        // plays.
        for( int lastElement = m_EnergyPointsList.Count - 1; lastElement >= 0; lastElement--)
        {
            GameObject go = m_EnergyPointsList[lastElement];
            if(go.activeInHierarchy)
            {
                pointToDrop = go;
                break;
            }
        }
        
        if( pointToDrop != null )
        {
            pointToDrop.GetComponent<TweenPosition>().enabled = true;
            pointToDrop.GetComponent<TweenAlpha>().enabled = true;
        }

    }

}
