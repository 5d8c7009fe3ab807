/*
 * Runs the energy refill popup: it shows the energy state and a countdown to the next point, and
 * offers an in-app refill purchase or asking friends. Refresh sets texts and buttons for the
 * current energy and starts EnergyUpdate repeating every 0.01 s while energy is below max.
 * EnergyUpdate redraws the countdown and progress bar and calls Refresh again when energy changes.
 * The popup never adds energy over time itself; it picks up changes made elsewhere, such as
 * EnergyBarScript.Update, through m_OldEnergyPoints.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
// EnergyPopupScript : 
//------------------------------------------------------------------------------
public class EnergyPopupScript : MonoBehaviour
{
    public GameObject   m_Target;
    public UILabel      m_Header;
    public UILabel      m_Description;
    public UILabel      m_Timeremaining;
    public UILabel      m_GemsCount;                
    public GameObject   m_AskFriendButton;
    public GameObject   m_RefillButton;
    public GameObject   m_CloseButton;
    public GameObject   m_ProgressBar;
    private UISlider m_ProgressSlider;
    /// <summary>
    /// Refill period in seconds, derived from TimeToRefill minutes.
    /// </summary>
    private int	    m_TimeToRefill;
    /// <summary>
    /// Energy at the last Refresh; EnergyUpdate compares the current value against it.
    /// </summary>
    private int     m_OldEnergyPoints;
    
	//--------------------------------------------------------------------------
	// Start : 
	//--------------------------------------------------------------------------
	void Start () 
    {
        UIEventListener.Get( m_AskFriendButton ).onClick += new UIEventListener.VoidDelegate(OnAskFriendTap);
        UIEventListener.Get( m_RefillButton ).onClick += new UIEventListener.VoidDelegate(OnRefillSelect);
        UIEventListener.Get( m_CloseButton ).onClick += new UIEventListener.VoidDelegate(OnCloseSelect);
        
        Refresh();
	}

    /// <summary>
    /// Logs each showing to both loggers, using the VIA value from the 'viaEnergy' scene attribute.
    /// On the first showing, Unity runs OnEnable before Start.
    /// </summary>
    void OnEnable()
    {
        //Bedded Events
        string eventName 						= "Map-Energy-Refill-Shown";
        Dictionary<string, string> eventParam	= new Dictionary<string, string>();
        eventParam.Add("VIA", SceneManager.SceneAttributes["viaEnergy"].ToString() );
        GameEvents.LogEvent(eventName, eventParam);
        
        //GA Events
        eventName = "Map-Energy-Refill-Shown";
        eventParam = new Dictionary<string, string>();
        eventParam.Add("VIA", SceneManager.SceneAttributes["viaEnergy"].ToString() );
        GAEvents.LogEvent(GAEvents.GAEventType.Gameplay, eventName, eventParam );
    }

    private void EnergyUpdate()
    {
        TimeSpan remainingTime = PlayerProfile.LastEnergyRefillTime.AddMinutes( PlayerProfile.TimeToRefill ) - DateTime.Now;
        // Uses the Minutes and Seconds parts of the remaining time, so 150 s shows as "2m :30s".
        m_Timeremaining.text = string.Format("{0}m :{1:00}s", remainingTime.Minutes, remainingTime.Seconds);

        // Progress is the share of the period already elapsed: with a 600 s period and 150 s left,
        // (600 − 150) / 600 = 0.75.
        float multiplierFactor      = ( float )( m_TimeToRefill - remainingTime.TotalSeconds ) / m_TimeToRefill;
        m_ProgressSlider.sliderValue = multiplierFactor;
        
        // At max, the repeat stops and Refresh switches to the full layout. Any other change in
        // energy also calls Refresh, which restarts the repeat with fresh values.
        if( PlayerProfile.CurrentEnergyPoints >= PlayerProfile.MaxEnergyPoints )
        {
            this.CancelInvoke("EnergyUpdate");
            Refresh();
        }else if( m_OldEnergyPoints != PlayerProfile.CurrentEnergyPoints )
        {
            //Energy might have been refilled from another popup
            Refresh();   
        }
    }
    
    //--------------------------------------------------------------------------
    // OnRefillSelect : 
    //--------------------------------------------------------------------------
    private void OnRefillSelect(GameObject go)
    {
        // Nothing is bought at full energy. When offline, a message is shown through m_Target
        // instead of trying the store.
        if( PlayerProfile.CurrentEnergyPoints >= PlayerProfile.MaxEnergyPoints )
        {
            return;
        }
        
        if( Application.internetReachability == NetworkReachability.NotReachable )
        {
            m_Target.SendMessage("ShowPopupWithMessage", "No Internet!\n\nPlease check your internet settings and try again later." );
            return;
        }
        
        // In the editor the refill is applied at once without the store. On devices, the refill
        // button stays hidden until the purchase callback, so it cannot be tapped twice.
        if( Application.isEditor )
        {
            PlayerProfile.RefillEnergy();
            Refresh();
            Messenger.Broadcast<string>("REFRESH_HUD", "refill");
            this.Invoke("Close", 0.2f);
        }else
        {
            m_RefillButton.SetActive(false);
            Store.Purchase("com.zenlalio.tinyrunseasons.energyrefill", OnInAppPurchaseDone );

            //Bedded Events
            GameEvents.LogEvent("Energy-Refill-Tap");
            
            //GA Events
            GAEvents.LogEvent(GAEvents.GAEventType.Gameplay, "Energy-Refill-Tap");
        }
    }

    private void OnInAppPurchaseDone( PurchaseStatus status )
    {

        // Success refills, updates the HUD and closes after 0.2 s. Failure and cancel put the
        // refill button back and add to Store.GemsPurchaseCancelCount, and only failure shows an
        // alert. Other statuses change nothing.
        if( status == PurchaseStatus.Success )
        {
            PlayerProfile.RefillEnergy();
            Refresh();
            Messenger.Broadcast<string>("REFRESH_HUD", "refill");
            EventManager.LogEvent("EnergyRefilled");
            this.Invoke("Close", 0.2f);
            
            //Bedded Events
            GameEvents.LogEvent("Energy-Refill-Purchase");
            
            //GA Events
            GAEvents.LogEvent(GAEvents.GAEventType.Gameplay, "Energy-Refill-Purchase");
        }else if( status == PurchaseStatus.Failure )
        {
			m_RefillButton.SetActive(true);
			Store.GemsPurchaseCancelCount++;
            Etcetera.ShowAlert("Tiny Run Seasons", "We cannot connect to the Store at the moment.\nPlease try again in a bit.", "Ok");
            
            //Bedded Events
            GameEvents.LogEvent("Energy-Refill-Failure");
            
            //GA Events
            GAEvents.LogEvent(GAEvents.GAEventType.Gameplay, "Energy-Refill-Failure");
        }else if( status == PurchaseStatus.Cancelled )
        {
			m_RefillButton.SetActive(true);
			Store.GemsPurchaseCancelCount++;
            //Bedded Events
            GameEvents.LogEvent("Energy-Refill-Cancel");
            
            //GA Events
            GAEvents.LogEvent(GAEvents.GAEventType.Gameplay, "Energy-Refill-Cancel");
        }
    }
        
    
	//--------------------------------------------------------------------------
	// OnAskFriendTap : 
	//--------------------------------------------------------------------------
	private void OnAskFriendTap(GameObject go)
    {
        // With DontRequireReceiver, no error is raised if m_Target has no ShowAskForHelpGiftPopup.
        // The popup logs and closes either way.
        m_Target.SendMessage("ShowAskForHelpGiftPopup", SendMessageOptions.DontRequireReceiver );
        
        //Bedded Events
        string eventName 						= "Map-Energy-Refill-AskFriendsTap";
        Dictionary<string, string> eventParam	= new Dictionary<string, string>();
        eventParam.Add("VIA", SceneManager.SceneAttributes["viaEnergy"].ToString());
        GameEvents.LogEvent(eventName, eventParam);
        
        //GA Events
        eventName = "Map-Energy-Refill-AskFriendsTap";
        eventParam = new Dictionary<string, string>();
        eventParam.Add("VIA", SceneManager.SceneAttributes["viaEnergy"].ToString());
        GAEvents.LogEvent(GAEvents.GAEventType.Gameplay, eventName, eventParam );
       
        Close();
    }

    private void Close()
    {
        // Stops the repeating EnergyUpdate, then deactivates the object. It is not destroyed, so
        // showing it again runs OnEnable.
        this.CancelInvoke("OnCloseSelect");
        this.CancelInvoke("EnergyUpdate");
        this.gameObject.SetActive(false);
    }

	//--------------------------------------------------------------------------
	// OnCloseSelect : 
	//--------------------------------------------------------------------------
	private void OnCloseSelect(GameObject go)
    {
        Close();
    }

    //--------------------------------------------------------------------------
    // Refresh : 
    //--------------------------------------------------------------------------
    public void Refresh()
    {
        // Sets the values EnergyUpdate depends on. EnergyUpdate only runs after this, since only
        // Refresh starts it.
        m_OldEnergyPoints   = PlayerProfile.CurrentEnergyPoints;
        m_TimeToRefill      = PlayerProfile.TimeToRefill * 60;
        m_ProgressSlider    = m_ProgressBar.GetComponent<UISlider>();

        //Enable / Disable
        if( PlayerProfile.CurrentEnergyPoints <= 0 )
        {
            // The header depends on energy: 0 or less reads as out of energy, max or more as full,
            // and anything in between as partly over.
            m_Header.text = "Out of Energy!";
            m_Description.text = string.Format("You need energy to race.\nOne slot of energy refreshes every {0} minutes", PlayerProfile.TimeToRefill );

        }else if( PlayerProfile.CurrentEnergyPoints >= PlayerProfile.MaxEnergyPoints )
        {
            m_Header.text = "Energy Full!";
            m_Description.text = "All your energy slots are full!\nGo race!";

        }else
        {
            m_Header.text = "Energy Partly Over!";
            m_Description.text = string.Format("You need energy to race.\nOne slot of energy refreshes every {0} minutes", PlayerProfile.TimeToRefill );
        }
        
        // Cancelled first so that repeated Refresh calls never stack several EnergyUpdate repeats.
        this.CancelInvoke("EnergyUpdate");
        if( PlayerProfile.CurrentEnergyPoints < PlayerProfile.MaxEnergyPoints )
        {
            this.InvokeRepeating("EnergyUpdate", 0.01f, 0.01f);
            // Shown again after an opening at full energy hid them.
            m_AskFriendButton.SetActive(true);
            m_RefillButton.SetActive(true);
        }else
        {
            //Energy is full
            m_Timeremaining.text = "Full";
            m_AskFriendButton.SetActive(false);
            m_RefillButton.SetActive(false);
            m_ProgressSlider.sliderValue = 1.0f;
        }
    }

}
