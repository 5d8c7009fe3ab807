/*
 * Keeps the top HUD bar matched to the player profile: coin count, energy bar, player name and a
 * scaled avatar. Refresh runs on every REFRESH_HUD message. Taps on the player panel or the add
 * button open the character store, or return to zone selection once ShowMapIcon has turned that
 * button into a map icon. DisableHud blocks those taps and moves the add button off screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class HudBarScript : MonoBehaviour {

	public GameObject m_BackgroundTexture;
	
	public GameObject m_PlayerHud;
	public EnergyBarScript m_energyBar;

	public GameObject m_CoindHud;
	
	public List<GameObject> m_HudWidgets;

	public UILabel m_CoinsCount;
    public bool  m_IncludeBackButton = true;
	
	public GameObject m_PlayerHudBG;
	public GameObject m_PlayerAvatar;
	public GameObject m_PlayerName;
	
	public GameObject	m_BackButton;
	public GameObject   m_AddButton;
	
	private bool m_bIsDisabled = false;
	
	private bool	m_bIsShowingMap = false;
	// Use this for initialization
	void Start () 
	{
		Messenger.AddListener<string>("REFRESH_HUD", RefreshHud );
		UIEventListener.Get(m_PlayerHudBG).onClick+= LoadMyCharactersScene;
		UIEventListener.Get( m_AddButton ).onClick += LoadMyCharactersScene;
		
		AdjustHudAlignment();
	}
	 

	/// <summary>
	/// The avatar is shown at 60 percent of its pixel-perfect size. A 100 by 80 sprite becomes 60
	/// by 48, and the int cast drops any fraction.
	/// </summary>
	void AdjustHudAlignment () {

        Vector3 backgroundScale = new Vector3((float)m_BackgroundTexture.GetComponent<UISprite>().width, (float)m_BackgroundTexture.GetComponent<UISprite>().height, 1 );
        UISprite avatarSprite = m_PlayerAvatar.GetComponent<UISprite>();
        avatarSprite.MakePixelPerfect();
        avatarSprite.GetComponent<UISprite>().width = (int)(avatarSprite.GetComponent<UISprite>().width * 0.6f);
        avatarSprite.GetComponent<UISprite>().height = (int)(avatarSprite.GetComponent<UISprite>().height * 0.6f);
	}
	
	public void Refresh () {
		
		m_CoinsCount.text = PlayerProfile.Coins.ToString();
		// Multiplayer hides the energy bar; other modes show it and refresh it.
		if(GameManager.Instance.m_GameMode == GameMode.Multiplayer)
        {
            m_energyBar.gameObject.SetActive(false);
        }
        else
        {
		    m_energyBar.gameObject.SetActive(true);
        	m_energyBar.Refresh();
        }
		
		//Update the avatar sprite and level 
		if ( 	m_PlayerName.GetComponent<UILabel>().text		!=	PlayerProfile.PlayerName
			||  m_PlayerAvatar.GetComponent<UISprite>().spriteName	!=	PlayerProfile.CurrentCharacterName ) {
			
			// Name and avatar are rewritten only when either differs from the profile. An empty
			// character name hides the avatar instead of scaling it.
			m_PlayerName.GetComponent<UILabel>().text		=	PlayerProfile.PlayerName;
			if ( !string.IsNullOrEmpty( PlayerProfile.CurrentCharacterName ) ) {
				m_PlayerAvatar.SetActive( true );
				m_PlayerAvatar.GetComponent<UISprite>().spriteName	=	PlayerProfile.CurrentCharacterName;
				UISprite avatarSprite = m_PlayerAvatar.GetComponent<UISprite>();
		        avatarSprite.MakePixelPerfect();
		        avatarSprite.GetComponent<UISprite>().width = (int)(avatarSprite.GetComponent<UISprite>().width * 0.6f);
		        avatarSprite.GetComponent<UISprite>().height = (int)(avatarSprite.GetComponent<UISprite>().height * 0.6f);
		        
				
			}
			else {
				
				m_PlayerAvatar.SetActive( false );
			}
		}
	}
	
	void RefreshHud( string arg1 )
	{
		Refresh();
	}
	
	void LoadMyCharactersScene( GameObject go ) {
	
		if ( m_bIsDisabled ) {
			
			return;
		}
		
		// With the map icon showing, a tap logs the same event to both analytics calls, then
		// returns to zone selection. VIA is CharStore from the character store scene and GemsStore
		// elsewhere.
		if ( true == m_bIsShowingMap )
		{
			string viaScene	= "GemsStore";
			if ( "StoreMyCharactersScene" == SceneManager.CurrentScene ) { viaScene = "CharStore"; }
			GameEvents.LogEvent( "Store-MapClicked", new Dictionary<string,string>(){ { "VIA", viaScene }, { "CL", PlayerProfile.CurrentCharacterLevel.ToString() }, { "GN", ZoneManager.TotalGamesPlayed.ToString() } } );
			
			GAEvents.LogEvent(GAEvents.GAEventType.Navigation, "Store-MapClicked", 
            new Dictionary<string,string>(){ { "VIA", viaScene }, { "CL", PlayerProfile.CurrentCharacterLevel.ToString() }, { "GN", ZoneManager.TotalGamesPlayed.ToString() } });
			
			
			SceneManager.PopSceneTo( "ZoneSelectionScene", true );
		}
		else
		{
			//This scene condition was not reset anywhere
			SceneManager.SceneAttributes.Remove( "viaScene" );
			// Together with the Remove above, this replaces any value left from an earlier visit
			// with Map.
			SceneManager.SceneAttributes.Add( "viaScene" , "Map" );
			SceneManager.PushScene( "StoreMyCharactersScene", false );
		
			GameEvents.LogEvent( "Map-PlayerTap" );
			GAEvents.LogEvent( GAEvents.GAEventType.Navigation, "Map-PlayerTap" );
		}
	}
	
	public void DisableHud() {
		
		m_bIsDisabled	=	true;
		// 1.5 times the screen width puts the button outside the visible area, and m_bIsDisabled
		// makes taps on the player panel ignored too.
		m_AddButton.transform.localPosition		=	new Vector3 ( Screen.width * 1.5f, m_AddButton.transform.localPosition.y, m_AddButton.transform.localPosition.z );
	}
	
	/// <summary>
	/// Sets every button state to the map sprite, so hovering or pressing does not bring back the
	/// old image, and sends the next tap to zone selection.
	/// </summary>
	public void ShowMapIcon () {
		
		m_bIsShowingMap	= true;
		UIImageButton 	mapButton	= m_AddButton.GetComponent<UIImageButton>();
		mapButton.normalSprite 		= "hud_map_icon";
		mapButton.hoverSprite 		= "hud_map_icon";
		mapButton.pressedSprite 	= "hud_map_icon";
		mapButton.disabledSprite 	= "hud_map_icon";
		m_AddButton.GetComponentInChildren<UISprite>().spriteName	= "hud_map_icon";
	}
}
