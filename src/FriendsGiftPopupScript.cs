/*
 * Shows a popup that lists friends or gifts as GiftItem rows in a draggable grid and acts on the
 * rows whose checkbox is set. AskGiftsFromFriends enters RequestGift mode and either fetches
 * Facebook friends (the result lands in FacebookFriendFetched) or shows a login button whose
 * result lands in FacebookOnLogin. ShowAcceptGifts fills the grid from a given gift list. The mode
 * in currentPopupType, set by these two entry points, chooses the HelpButtonOnTap branch and the
 * close-event logging. m_FriendsList holds the spawned rows and is rebuilt on each fill. Closing
 * stops coroutines, deactivates and destroys the popup.
 */
using P31.ThirdParty.Facebook.Json;
using System.Collections.Generic;
using UnityEngine;

public class FriendsGiftPopupScript : MonoBehaviour
{

    /// <summary>
    /// Its GiftsAccepted method is passed as the completion callback for accepted gifts.
    /// </summary>
    public ZoneSelectionScene m_Target;

    public UILabel m_Header;
    public UIPanel m_ClippedPanel;

    public JuneDragablePanel m_ItemsDragablePanel;
    public UIGrid m_ItemsGrid;
    public GameObject m_GiftItemPrefab;   
    
    public GameObject m_HelpButton;
    public GameObject m_CloseButton;

    public UILabel m_HelpButtonText;
    public UILabel m_LoadingMessage;

    public FacebookLoginButton m_FacebookLoginButton;

    public AudioClip m_SoundfxGiftReceived;
    public AudioClip m_SoundfxGiftRequest;
    public AudioClip m_SoundfxGiftSent;

    /// <summary>
    /// Rows created for the current fill; HelpButtonOnTap reads a GiftItem from each one.
    /// </summary>
    private List<GameObject> m_FriendsList;
    /// <summary>
    /// Mode set by AskGiftsFromFriends or ShowAcceptGifts; it decides what the help button does.
    /// </summary>
    private GiftPopupType currentPopupType;
    
    void Start()
    {
        UIEventListener.Get(m_HelpButton).onClick += new UIEventListener.VoidDelegate (HelpButtonOnTap);
        UIEventListener.Get(m_CloseButton).onClick += new UIEventListener.VoidDelegate (CloseButtonOnTap);
        UIEventListener.Get(m_FacebookLoginButton.gameObject).onClick += new UIEventListener.VoidDelegate (OnFacebookLoginTap);
    }

    private void CloseButtonOnTap(GameObject go) {
        if(currentPopupType == GiftPopupType.RequestGift) {
            // In request mode, SceneAttributes must hold a non-null "viaEnergy" entry, because
            // ToString is called on it for the cancel event.
            GameEvents.LogEvent("Map-Energy-Refill-AskFriends-Cancel", new Dictionary<string,string> { { "VIA", SceneManager.SceneAttributes["viaEnergy"].ToString() } });
            GAEvents.LogEvent(GAEvents.GAEventType.Design, "Map-Energy-Refill-AskFriends-Cancel", new Dictionary<string, string> { { "VIA", SceneManager.SceneAttributes["viaEnergy"].ToString() } });
        }
        ClosePopup();
    }

    public void AskGiftsFromFriends() {
        // Rows from an earlier fill are destroyed, so a new fill does not stack on old ones.
        if(m_FriendsList != null && m_FriendsList.Count > 0) {
            foreach(GameObject go in m_FriendsList) {
                DestroyObject(go);
            }
            m_FriendsList.Clear();
            m_FriendsList = null;
        }

        currentPopupType = GiftPopupType.RequestGift;

        // The help button stays untappable until friends have loaded.
        m_HelpButton.GetComponent<BoxCollider>().enabled = false;
        m_ItemsGrid.gameObject.SetActive(false);
        if (GameManager.Instance.Facebook.IsLoggedIn)
        {
            m_FacebookLoginButton.gameObject.SetActive(false);
            m_LoadingMessage.text = "Loading Friends...";
            m_LoadingMessage.gameObject.SetActive(true);
            if (currentPopupType == GiftPopupType.RequestGift)
            {                
                // The friend list arrives later in FacebookFriendFetched, which fills the grid.
                SocialManager.GetFriendsPlayingForRequest(FacebookFriendFetched);
            }           
        }
        else
        {
            // Not logged in: the login button replaces the loading text, and the help button is
            // hidden until a login succeeds.
            m_LoadingMessage.gameObject.SetActive(false);
            m_FacebookLoginButton.gameObject.SetActive(true);
            m_FacebookLoginButton.IsEnabled = true;
            m_FacebookLoginButton.ShowMessage("Login to get free lives from your friends");            
            m_HelpButton.SetActive(false);
        }

        // The request sound plays whether friends are being loaded or a login is needed.
        PlaySound(m_SoundfxGiftRequest);
    }

    /// <summary>
    /// Fills the grid with gifts; Received shows accept wording and plays a sound, while any other
    /// type shows send wording silently.
    /// </summary>
    public void ShowAcceptGifts(GiftPopupType popupType, List<Gift> gifts)
    {
        currentPopupType = popupType;

        m_FacebookLoginButton.gameObject.SetActive(false);
        m_LoadingMessage.gameObject.SetActive(false);

        if(m_FriendsList != null && m_FriendsList.Count > 0) {
            foreach(GameObject go in m_FriendsList) {
                DestroyObject(go);
            }
            m_FriendsList.Clear();
            m_FriendsList = null;
        }

        // A fresh list is handed to Populate so the new rows can be read back later by
        // HelpButtonOnTap.
        m_FriendsList = new List<GameObject>();   

        m_ItemsGrid.gameObject.SetActive(true);
        m_ItemsDragablePanel.Populate<Gift>(m_GiftItemPrefab, OnFriendSelected, gifts, JuneDragablePanel.PopulateGifts, m_FriendsList);
        
        m_HelpButton.GetComponent<BoxCollider>().enabled = true;

        if(popupType == GiftPopupType.Received)
        {
            m_Header.text = "You have gifts";
            m_HelpButtonText.text = "Accept";
            PlaySound(m_SoundfxGiftReceived);
        }
        else
        {
            m_Header.text = "Help your friends";
            m_HelpButtonText.text = "Send Help";            
        }
    }

    private void OnFriendSelected(GameObject go)
    {

    }          

    private void HelpButtonOnTap(GameObject go)
    {        
        // In request mode, only checked rows are sent; with none checked, nothing is sent and the
        // popup stays open.
        if(currentPopupType == GiftPopupType.RequestGift)
        {
            // The list is created lazily, so it stays null when no row is checked.
            List<FacebookFriend> friends = null;
            foreach(GameObject gameObj in m_FriendsList) {                
                GiftItem item = gameObj.GetComponent<GiftItem>();
                if(item.m_CheckBox.isChecked)
                {
                    if(friends == null)
                        friends = new List<FacebookFriend>();
                    friends.Add(item.m_FacebookFriend);
                }
            }            

            if(friends != null && friends.Count>0)
            {
                // Asks the checked friends for gifts, logs success with the "viaEnergy" origin,
                // then closes.
                SocialManager.GiftRequest(friends);                
                GameEvents.LogEvent("Map-Energy-Refill-AskFriends-Success", new Dictionary<string,string> { { "VIA", SceneManager.SceneAttributes["viaEnergy"].ToString() } });
                GAEvents.LogEvent(GAEvents.GAEventType.Design, "Map-Energy-Refill-AskFriends-Success", new Dictionary<string,string> { { "VIA", SceneManager.SceneAttributes["viaEnergy"].ToString() } });
                ClosePopup();
            }
        }
        else if(currentPopupType == GiftPopupType.Received)
        {
            List<Gift> gifts = null;
            foreach(GameObject gameObj in m_FriendsList) {                
                GiftItem item = gameObj.GetComponent<GiftItem>();
                if(item.m_CheckBox.isChecked)
                {
                    if(gifts == null)
                        gifts = new List<Gift>();
                    gifts.Add(item.m_Gift);
                }
            }            

            if(gifts != null && gifts.Count>0)
            {
                // Accepts the checked gifts and reports back to m_Target.GiftsAccepted.
                SocialManager.GiftAccept(gifts, m_Target.GiftsAccepted);
                PlaySound(m_SoundfxGiftSent);
                GameEvents.LogEvent("Gift-PS-Accept", new Dictionary<string,string> { { "FC", gifts.Count.ToString() } });
                GAEvents.LogEvent(GAEvents.GAEventType.Design, "Gift-PS-Accept", new Dictionary<string,string> { { "FC", gifts.Count.ToString() } });
                ClosePopup();
            }
        }
        else if(currentPopupType == GiftPopupType.SendGift)
        {
            // Send mode splits the rows by checkbox; for example, three rows with two checked give
            // two checked gifts and one unchecked gift, and both lists go to GiftSend.
            List<Gift> uncheckedgifts = null;
            List<Gift> checkedgifts = null;
            foreach(GameObject gameObj in m_FriendsList) {                
                GiftItem item = gameObj.GetComponent<GiftItem>();
                if(item.m_CheckBox.isChecked)
                {
                    if(checkedgifts == null)
                        checkedgifts = new List<Gift>();
                    checkedgifts.Add(item.m_Gift);
                }
                else
                {
                    // The unchecked list stays null when every row is checked.
                    if(uncheckedgifts == null)
                        uncheckedgifts = new List<Gift>();
                    uncheckedgifts.Add(item.m_Gift);
                }
            }            

            // At least one gift must be checked, otherwise the popup stays open.
            if(checkedgifts != null && checkedgifts.Count>0)
            {
                SocialManager.GiftSend(checkedgifts, uncheckedgifts, GiftsSent);
                PlaySound(m_SoundfxGiftSent);
                GameEvents.LogEvent("Gift-PS-Send", new Dictionary<string,string> { { "FS", checkedgifts.Count.ToString() } });
                GAEvents.LogEvent(GAEvents.GAEventType.Design, "Gift-PS-Send", new Dictionary<string,string> { { "FS", checkedgifts.Count.ToString() } });
                ClosePopup();
            }
        }
    }
    
    /// <summary>
    /// Empty or null results only change the loading text, so the help button stays disabled;
    /// otherwise a new row list is built and the help button is enabled.
    /// </summary>
    private void FacebookFriendFetched(List<FacebookFriend> friends)
    {
        if(friends != null && friends.Count > 0)
        {
            m_FriendsList = new List<GameObject>();     
            
            m_ItemsGrid.gameObject.SetActive(true);
            m_ItemsDragablePanel.Populate<FacebookFriend>(m_GiftItemPrefab, OnFriendSelected, friends, JuneDragablePanel.PopulateAskForLives, m_FriendsList);        
            m_LoadingMessage.gameObject.SetActive(false);
            m_HelpButton.SetActive(true);
            m_HelpButton.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            m_LoadingMessage.text = "No friends found. Try again later.";
        }

    }

    private void ClosePopup() {
        // Coroutines are stopped and the object deactivated before destruction, so nothing runs in
        // the remaining frame.
        StopAllCoroutines();
        gameObject.SetActive(false);
        DestroyObject(gameObject);
    }

    void OnFacebookLoginTap(GameObject go)
    {
        // The login button is disabled while login is pending, so it cannot be tapped again.
        m_FacebookLoginButton.IsEnabled = false;
        m_FacebookLoginButton.ShowMessage("Connecting facebook...");
        GameManager.Instance.Facebook.Login(FacebookOnLogin);
    }

    void FacebookOnLogin(FacebookAuthStatus status, IDictionary<string, object> profile)
    {
        // After login, friends are fetched only in request mode, yet the loading text is shown in
        // every mode.
        if (status == FacebookAuthStatus.Success)
        {            
            m_FacebookLoginButton.gameObject.SetActive(false);
            if(currentPopupType == GiftPopupType.RequestGift)
            {                
                SocialManager.GetFriendsPlayingForRequest(FacebookFriendFetched);
            }
            m_LoadingMessage.text = "Loading Friends...";
            m_LoadingMessage.gameObject.SetActive(true);
            
            GameEvents.LogEvent("FBLogin-Connect", new Dictionary<string,string> { { "VIA", "Energy"} });
            GAEvents.LogEvent(GAEvents.GAEventType.Design, "FBLogin-Connect", new Dictionary<string,string> { { "VIA", "Energy"} });
        }
        else if (status == FacebookAuthStatus.AlreadyExists)
        {
            // For an existing account the popup simply closes, but only when m_Target is set.
            if(m_Target != null)
            {                
                ClosePopup();
            }            
        }
        else if (status == FacebookAuthStatus.Failed)
        {
            // A failed login re-enables the button with a retry message and logs a cancel event.
            m_FacebookLoginButton.IsEnabled = true;
            m_FacebookLoginButton.ShowMessage("Failed to login! Try again");

            GameEvents.LogEvent("FBLogin-Cancel", new Dictionary<string,string> { { "VIA", "Energy"} });
            GAEvents.LogEvent(GAEvents.GAEventType.Design, "FBLogin-Cancel", new Dictionary<string,string> { { "VIA", "Energy"} });
        }
    }

    private void PlaySound(AudioClip clip) {
        // Sounds play only while sound effects are on, through an AudioSource expected on this
        // same object.
        if(GameManager.Instance.m_bSoundFXOn) {
            AudioSource audioSrc = ((AudioSource)GetComponent(typeof(AudioSource)));
            audioSrc.clip = clip;
            audioSrc.Play();
        } 
    }
    /// <summary>
    /// Result of GiftSend; it is only printed.
    /// </summary>
    private void GiftsSent(bool status)
    {
        if(status)
        {
            print("Gifts sent successfully");
        }
        else
        {
            print("Gifts sent failed");
        }
    }
}
