/*
 * Lets a player choose between local and online progress once a sign-in finds the account already
 * has progress stored online. ShowPlayerProfileOverridePopup keeps the online profile and spawns a
 * comparison popup. Each of its two answers destroys that popup and reuses m_Popup to ask for
 * confirmation. Confirming local progress uploads it through SocialManager.Backup and waits for
 * its callback; confirming online progress restores the kept profile and gets the result at once.
 * Success waits briefly, then returns to the main menu. Failure or cancel resets m_Popup and signs
 * out. The show method must run first, since both answers read the popup and profile it stores.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
// AccountMigrationScreen : a screen where a sign-in can find progress already
// online (challenge screen, main menu, map). It asks whether to keep the local
// progress or take the online one; the popups call back by method name.
//------------------------------------------------------------------------------
public class AccountMigrationScreen : MonoBehaviour
{
    /// <summary>
    /// Its instance must carry a PopUp component, because the show method reads PopUp fields
    /// without a null check.
    /// </summary>
    public GameObject               m_AccoutMigrationPopupPrefab;
    /// <summary>
    /// A single popup reused for confirmation, progress and error messages; each step rewrites the
    /// method names its buttons call.
    /// </summary>
    public PopUp                    m_Popup;

    /// <summary>
    /// The online profile, kept until the online confirmation passes it to
    /// SocialManager.RestoreProfile.
    /// </summary>
    protected IDictionary<string, object> m_ProfileObject;
    private GameObject                    accountMigrationPopup;

    public void ShowPlayerProfileOverridePopup(IDictionary<string, object> profile)
    {
        m_ProfileObject = profile;
        accountMigrationPopup = (GameObject)Instantiate(m_AccoutMigrationPopupPrefab, Vector3.one, Quaternion.identity);

        // The local position is set after reparenting, so z = -154 is measured from this object's
        // parent, and the instantiate position is replaced.
        accountMigrationPopup.transform.parent = this.gameObject.transform.parent;
        accountMigrationPopup.transform.localPosition = new Vector3(0, 0, -154.0f);
        accountMigrationPopup.transform.localScale = Vector3.one;
        
        PopUp popup = accountMigrationPopup.GetComponent<PopUp>();
        // The popup calls its OK and cancel methods by name on this object, which is how the
        // private handlers below are reached.
        popup.m_ListenerObject = this.gameObject;

        // A null or empty profile gives the question without the local and online figures.
        if (null != m_ProfileObject && m_ProfileObject.Count > 0)
        {
            popup.m_Message.text = string.Format("The Facebook account you have signed on from already has progress synced online. What do you want to do?\n\nOnline: You are on world {0:##} with {1} coins, \n{2} trophies and {3} gems\n\nLocal: You are on world {4:##} with {5} coins, \n{6} trophies and {7} gems", m_ProfileObject["current_zone"], m_ProfileObject["coins"], m_ProfileObject["current_trophies"], m_ProfileObject["current_gems"], ZoneManager.CurrentZoneNumber, PlayerProfile.Coins, PlayerProfile.CurrentTrophies, PlayerProfile.CurrentGems);
        }
        else
        {
            popup.m_Message.text = string.Format("The Facebook account you have signed on from already has progress synced online. What do you want to do?");
        }
      
        // OK keeps the local progress; cancel takes the online progress.
        popup.m_sOkFunctionName     = "OnOverrideWithLocal";
        popup.m_sCancelFunctionName = "OnOverrideWithOnline";
    }

    private void OnOverrideWithLocal()
    {
        // Deactivating first hides the popup at once, because Destroy only takes effect at the end
        // of the frame.
        accountMigrationPopup.SetActive(false);
        Destroy(accountMigrationPopup);

        m_Popup.m_sOkFunctionName   = "OnOverrideWithLocalConfirm";
        m_Popup.m_sCancelFunctionName = "OnMigrationCancel";

        m_Popup.Show("Are you sure you want to update your online account with your local account?", PopUpType.StandardPopup, null);
    }

    private void OnOverrideWithOnline()
    {
        accountMigrationPopup.SetActive(false);
        Destroy(accountMigrationPopup);
        
        m_Popup.m_sOkFunctionName = "OnOverrideWithOnlineConfirm";
        m_Popup.m_sCancelFunctionName = "OnMigrationCancel";
        
        m_Popup.Show("Are you sure you want to download your online progress to your local account?", PopUpType.StandardPopup, null);
    }

    void OnOverrideWithLocalConfirm()
    {
        // The buttons stay hidden while the upload runs; OnMigrationCancel shows them again.
        m_Popup.m_OkButton.SetActive(false);
        m_Popup.m_CancelButton.SetActive(false);
        
        m_Popup.m_Message.text = "Syncing your progress with online server\n\nSyncing...";
        // The upload reports later through OnLocalSyncComplete.
        SocialManager.Backup(OnLocalSyncComplete);
    }

    void OnOverrideWithOnlineConfirm()
    {
        // The restore gives its result straight away and uses the profile stored when the first
        // popup opened.
        bool syncStatus = SocialManager.RestoreProfile(m_ProfileObject);

        if (syncStatus)
        {
            m_Popup.m_OkButton.SetActive(false);
            m_Popup.m_CancelButton.SetActive(false);
            m_Popup.m_Message.text = "Progress downloaded successfully!";
            // The short delay lets the message show before the scene changes.
            Invoke("OnSyncSuccessful", 0.2f);
        }
        else
        {
            // OK on the error message leads to OnMigrationCancel, which resets the popup.
            m_Popup.m_sOkFunctionName = "OnMigrationCancel";
            m_Popup.Show("Opps!\nSome problem has occured while downloading your progress from server. \nPlease try again later.", PopUpType.MessagePopup, null);
            GameManager.Instance.Facebook.Logout();
        }
    }

    /// <summary>
    /// Called by SocialManager.Backup when the upload ends, with true on success.
    /// </summary>
    void OnLocalSyncComplete(bool status)
    {
        

        if (status)
        {
            m_Popup.m_Message.text = "Progress synced successfully!";
            Invoke("OnSyncSuccessful", 0.2f);
        }
        else
        {
            m_Popup.m_sOkFunctionName = "OnMigrationCancel";
            m_Popup.Show("Opps!\nSome problem has occured while syncing with server. \nPlease try again later.", PopUpType.MessagePopup, null);
        }
    }

    void OnSyncSuccessful()
    {
        // A choice made from the first-run tutorial ends it, as a sign-in there does.
        LocalStorage.Instance.SetInt(FirstTimeTutorialScript.CURRENT_TUTORIAL_KEY, -1);
        SceneManager.PopSceneTo("MainMenu", false);
    }

    private void OnMigrationCancel()
    {
        // Puts m_Popup back to its default cancel handler and visible buttons, so later uses of it
        // are not left in the migration state.
        m_Popup.m_sCancelFunctionName = "OnPopupCancel";
        m_Popup.m_OkButton.SetActive(true);
        m_Popup.m_CancelButton.SetActive(true);
        m_Popup.Close();
        GameManager.Instance.Facebook.Logout();
    }
}
