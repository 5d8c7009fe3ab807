/*
 * Row data and UI parts for one friend or gift entry.
 */
using UnityEngine;

public class GiftItem : MonoBehaviour
{
    public UIToggle m_CheckBox;
    public GameObject m_ProfilePic;
    public UILabel m_FriendsName;
    public UILabel m_Details;
    
    public FacebookFriend m_FacebookFriend;
    public Gift m_Gift;
}
