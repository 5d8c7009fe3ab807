/*
 * Drives the friends leaderboard screen: Start shows the loader, wires the back, invite and share
 * buttons, and requests the player's leaderboard. The response callback either fills the scroll
 * panel with one row per rank or shows a message, and every branch hides the loader. The invite
 * and share buttons also log each tap to two analytics services.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LeaderboardScript: MonoBehaviour 
{
    // UI Items
    public JuneDragablePanel m_ItemsDragablePanel;
    public GameObject m_LeaderboardItemPrefab;
    public GameObject m_Loader;
    public GameObject m_BackButton;
    public GameObject m_FacebookButton;
    public GameObject m_ShareButton;

    public UILabel m_Message;
    public GameObject m_Separators;

    private void Start () 
    {
        m_Loader.SetActive(true);

        UIEventListener.Get(m_BackButton).onClick += OnBackButtonClicked;
        UIEventListener.Get(m_FacebookButton).onClick += OnFacebookButtonClicked;
        UIEventListener.Get(m_ShareButton).onClick += OnShareButtonClicked;

        ShowLeaderboard();
    }

    private void OnBackButtonClicked (GameObject go) 
    {
        SceneManager.PopScene(false);
    }

    private void OnFacebookButtonClicked (GameObject go) 
    {
        Util.Log("Facebook Invite");
        GameManager.Instance.Facebook.ShowInviteDialog((List<string> ids) => {
            Util.Log("Invite sent to: " + (string.Join("|", ids.ToArray())));
        });

        GameEvents.LogEvent ("Fb-Share-Tap");
        GAEvents.LogEvent(GAEvents.GAEventType.Social,"Fb-Share-Tap");
    }

    private void OnShareButtonClicked (GameObject go) 
    {
        Util.Log("NOTE: Email only works on device");
        Etcetera.SendShareRequest(false);
        GameEvents.LogEvent ("Email-Share-Tap");
        GAEvents.LogEvent(GAEvents.GAEventType.Social,"Email-Share-Tap");
    }
    
    public void ShowLeaderboard() 
    {
        JuneAPI.PlayerLeaderboard(GameManager.Instance.Facebook.UserId, (string responseStr) => 
        {
            if (!string.IsNullOrEmpty(responseStr)) 
            {
                object responseObj = null;
                SimpleJson.SimpleJson.TryDeserializeObject(responseStr, out responseObj);

                // Any response that is not a JSON object with an "lb" key goes to the error
                // message.
                var response = responseObj as IDictionary<string, object>;
                if (response != null && response.ContainsKey("lb"))
                {
                    List<object> leaderboardResponses     =   response["lb"] as List<object>;
                    // "lb" must be a list. When it is not empty, it must hold at least four zone
                    // entries, each with a "records" list, or the indexing below throws.
                    if (0 < leaderboardResponses.Count)
                    {
                        // The records array contains the all records for each zone in each index
                        List<Leaderboard[]> records = new List<Leaderboard[]>();
                        // Transposes four per-zone lists into rows, so records[j][i] is zone i's
                        // record at rank j. E.g. zone sizes 3, 1, 0, 2 give three rows; the second
                        // row holds zones 0 and 3 and null for zones 1 and 2, which
                        // PopulateLeaderboard hides.
                        for(int i=0;i<4;i++)
                        {
                            IDictionary<string, object> leaderboardResponse   =   leaderboardResponses[i] as IDictionary<string, object>;
                            List<object> zoneRecordsJson         =   leaderboardResponse["records"] as List<object>;
                            List<Leaderboard> zoneRecords =   Leaderboard.GetLeaderboardFromJson(zoneRecordsJson);
                            for (int j=0;j<zoneRecords.Count;j++)
                            {
                                // Rows are added as needed. Because j counts up from zero, j
                                // equals records.Count exactly when a rank has no row yet.
                                if (j == records.Count) 
                                {
                                    records.Add(new Leaderboard[4]);
                                }
                                records[j][i] = zoneRecords[j];
                                // Row holds the one-based rank, which is shown as the row label.
                                records[j][i].Row = j+1;
                            }
                        }
                        
                        // Grid to be said highlighted.
                        var highlightGrid = m_ItemsDragablePanel.GetComponentInChildren<UIGrid>();
                        highlightGrid.gameObject.SetActive(true);
                        m_Loader.SetActive(false);
                        
                        //Show and populate backdrops
                        
                        m_Message.gameObject.SetActive(false);
                        m_Separators.gameObject.SetActive(true);
                        // This overload sets OnFriendSelected as each row's click handler, so the
                        // prefab must carry JuneDragablePanelContent.
                        m_ItemsDragablePanel.Populate(
                            m_LeaderboardItemPrefab,
                            OnFriendSelected,
                            records,
                            JuneDragablePanel.PopulateLeaderboard
                            );
                    } else {
                        // An empty "lb" list is not treated as an error; it shows an invitation to
                        // race instead.
                        m_Message.text  =   "Play some races and compete with your friends!";
                        m_Message.gameObject.SetActive(true);
                        m_Separators.gameObject.SetActive(false);
                        m_Loader.SetActive(false);
                    }
                } else {
                    m_Message.text = "Argh! Some error while getting the leaderboard!";
                    m_Message.gameObject.SetActive(true);
                    m_Separators.gameObject.SetActive(false);
                    m_Loader.SetActive(false);
                }
            } else {
                m_Message.text = "Argh! Some error while getting the leaderboard!";
                m_Message.gameObject.SetActive(true);
                m_Separators.gameObject.SetActive(false);
                m_Loader.SetActive(false);
            }
        }); 
    }

    private void OnFriendSelected (GameObject go) 
    {
    }
}
