/*
 * Runs the character store scene. PopulateScreen builds a dragged grid with the owned characters
 * first, the current character last among them, and the unowned characters after that. Each cell
 * tap goes through OnCharacterSelect, which equips an owned character. For an unowned one it shows
 * a coin popup in the editor or starts a store purchase on devices. The popup calls back by method
 * name into OnPurchaseConfirm or OnPopupCancel, and the store calls OnInAppPurchaseDone. Both
 * success paths rebuild the grid and show the success popup. m_SelectedCharacterObj carries the
 * tapped cell between these calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreMyCharactersScene : MonoBehaviour {
	#region Inspector Fields
	public HudBarScript m_Hud;
	
	public UIGrid m_CharactersGrid;
	public GameObject m_MyCharacterPrefab;
	public UIPanel m_ClippedPanel;
	public JuneDragablePanel m_CharactersDragablePanel;
	public GameObject m_BackButton;
	public GameObject m_BackgroundTexture;
	/// <summary>
	/// Filled by JuneDragablePanel.Populate. The code indexes it with the current character's
	/// position in m_Characters.
	/// </summary>
	private List<GameObject> m_MyCharactersList;
	/// <summary>
	/// Background sprite size. It sets the clip width and 80% of the clip height.
	/// </summary>
	private Vector3 m_ScreenSize;
	public GameObject m_MyCharactersSection;
	public PopUp m_Popup;
	
	public GameObject m_SelectButton;
	
	private List<Character> m_Characters;
	/// <summary>
	/// Cell tapped last. The popup and store callbacks read it later, so it must stay set until
	/// they run.
	/// </summary>
	private GameObject m_SelectedCharacterObj;
	
	public AudioSource m_AudioSource;
	public AudioClip m_CharacterPurchaseSound;
	private bool refreshMyCharactersGrid = false;

	public GameObject m_PurchaseSuccessPopup;
	public UILabel m_SuccessMessageLabel;
	public UISprite m_PurchasedItemIcon;
	public GameObject m_SuccessPopupButton;
	public AudioClip m_InAppSound;
	
	#endregion
	
	#region Unity Methods
	void Start ()
	{
	
		// The popup calls back into this object by method name, so the listener and cancel name
		// are set before any popup can show.
		m_Popup.m_ListenerObject = gameObject;
		m_Popup.m_sCancelFunctionName = "OnPopupCancel";
		m_MyCharactersSection.SetActive(false);
		PopulateScreen();
		Invoke("AddEventListeners",0.5f);
		m_Hud.Refresh();
		m_Hud.ShowMapIcon();
		InAppPurchaseManager.Instance.RequestProductData();
		// Both logs read viaScene straight from SceneAttributes, so the scene must be entered with
		// that key set.
		GameEvents.LogEvent(@"Shop-a1AvatarStoreShown",new Dictionary<string, string>() {{"VIA",SceneManager.SceneAttributes["viaScene"].ToString() }});
		GAEvents.LogEvent(GAEvents.GAEventType.Design,"Shop-a1AvatarStoreShown",new Dictionary<string, string>() {{"VIA",SceneManager.SceneAttributes["viaScene"].ToString() }});
		
		// Arriving from an offer with a characterName shows the unlocked popup. Removing the key
		// means a later Start with no new name shows nothing.
		if (SceneManager.SceneAttributes.ContainsKey("viaScene") && object.Equals(SceneManager.SceneAttributes["viaScene"], "Offer") && SceneManager.SceneAttributes.ContainsKey("characterName"))
		{
			m_SuccessMessageLabel.text = string.Format("Congratulations! You successfully unlocked {0} ",SceneManager.SceneAttributes["characterName"]);
			m_PurchasedItemIcon.spriteName = SceneManager.SceneAttributes["characterName"].ToString();
			m_PurchasedItemIcon.MakePixelPerfect();
			m_PurchaseSuccessPopup.SetActive(true);
			SceneManager.SceneAttributes.Remove("characterName");
			if (GameManager.Instance.m_bSoundFXOn)
			{
				GetComponent<AudioSource>().PlayOneShot(m_InAppSound);
			}
		}
	}
	#endregion
	
	#region Private Methods
	/// <summary>
	/// Runs from Start's half-second Invoke. Handlers are added with +=, so a second call would
	/// register them twice.
	/// </summary>
	void AddEventListeners()
	{
		CancelInvoke("AddEventListeners");
		UIEventListener.Get(m_BackButton).onClick += BackButtonOnTap;
		UIEventListener.Get(m_SuccessPopupButton).onClick += ConfirmationButtonOnTap;
	}
	
	/// <summary>
	/// Moves the panel left by charIndex collider widths and the clip centre right by the same
	/// amount, so the view follows the content. For example, 200-wide colliders and index 3 give
	/// panel x = -600 and clip x = 600.
	/// </summary>
	void AlignDragpanelTo(int charIndex)
	{
		GameObject obj = m_MyCharactersList[charIndex];
		Vector3 divPosition = m_CharactersDragablePanel.gameObject.transform.localPosition;
		divPosition = new Vector3(-obj.GetComponent<BoxCollider>().size.x * charIndex, divPosition.y, divPosition.z);
		m_CharactersDragablePanel.gameObject.transform.localPosition = divPosition;
	
		Vector4 clipRange = m_ClippedPanel.clipRange;
		clipRange.x = divPosition.x * -1;
		m_ClippedPanel.clipRange = clipRange;
	}
	
	void PopulateScreen()
	{
		CancelInvoke("PopulateScreen");
		m_MyCharactersSection.SetActive(true);
		m_ScreenSize = new Vector3 (m_BackgroundTexture.GetComponent<UISprite>().width, m_BackgroundTexture.GetComponent<UISprite>().height, 1);
		m_ClippedPanel.clipRange = new Vector4(0,0,m_ScreenSize.x,m_ScreenSize.y*0.8f);
		
		m_Characters = new List<Character>();
		m_Characters.AddRange(CharacterManager.PurchasedCharacters);
		List<Character> all = CharacterManager.AllCharacters;
		// Index of the last owned slot. With 3 owned characters it is 2. With none it is -1, which
		// skips the alignment below.
		int marketCharCount = CharacterManager.PurchasedCharacters.Count-1;
		foreach (Character item in all)
		{
			if (!item.IsPurchased)
			{
				m_Characters.Add(item);
			}
			else if (item.Name == PlayerProfile.CurrentCharacterName)
			{
				// Remove then Insert moves the current character to the last owned slot. For
				// example, owned [A,B,C] with A current gives [B,C] and then [B,C,A]. Unowned
				// items already appended stay after that index.
				m_Characters.Remove(item);
				m_Characters.Insert(marketCharCount, item);
			}
		}
		
		m_MyCharactersList = new List<GameObject>();
		m_CharactersDragablePanel.Populate<Character>(m_MyCharacterPrefab, OnCharacterSelect, m_Characters, JuneDragablePanel.PopulateMyCharacters, m_MyCharactersList);
		
		// Starts the view on the current character's cell when at least one character is owned.
		if (marketCharCount >= 0)
		{
			AlignDragpanelTo(marketCharCount);
		}
	}
	
	/// <summary>
	/// Destroys the old cells and rebuilds them with the same ordering as PopulateScreen. It then
	/// centres on the current character through that cell's CenterOnObject instead of
	/// AlignDragpanelTo.
	/// </summary>
	void RePopulateMyCharactersGrid()
	{
		foreach (GameObject obj in m_MyCharactersList)
		{
			Destroy(obj);
		}
		m_MyCharactersList.Clear();
		
		m_Characters.Clear();
		m_Characters.AddRange(CharacterManager.PurchasedCharacters);
		List<Character> all = CharacterManager.AllCharacters;
		int marketCharCount = CharacterManager.PurchasedCharacters.Count-1;
		foreach (Character item in all)
		{
			if (!item.IsPurchased)
			{
				m_Characters.Add(item);
			}
			else if (item.Name == PlayerProfile.CurrentCharacterName)
			{
				m_Characters.Remove(item);
				m_Characters.Insert(marketCharCount, item);
			}
		}
		
		m_CharactersDragablePanel.Populate<Character>(m_MyCharacterPrefab, OnCharacterSelect, m_Characters, JuneDragablePanel.PopulateMyCharacters, m_MyCharactersList);
		
		if (marketCharCount >= 0)
		{
			// Points the cell's CenterOnObject at this panel before asking it to centre on the
			// cell.
			m_MyCharactersList[marketCharCount].GetComponent<CenterOnObject>().dragPanel = m_CharactersDragablePanel;
			m_MyCharactersList[marketCharCount].GetComponent<CenterOnObject>().CenterOnThis();
		}
	}
	#endregion
	
	#region Callbacks
	void BackButtonOnTap(GameObject go)
	{
		SceneManager.PopScene(false);
	}
	
	void ConfirmationButtonOnTap(GameObject go)
	{
		m_PurchaseSuccessPopup.SetActive(false);
	}
	
	/// <summary>
	/// The tap argument is unused, so OnCharacterSelect passes null. The loop clears the first cell
	/// showing the tag_selected sticker, then the tapped cell receives it with the "Selected"
	/// label.
	/// </summary>
	void SelectButonOnTap(GameObject go)
	{
		StoreUIMyCharacter storeUIMyCharacter = m_SelectedCharacterObj.GetComponent<StoreUIMyCharacter>();
		// Tapping the character already in use changes nothing and logs nothing.
		if (PlayerProfile.CurrentCharacter.Name != storeUIMyCharacter.m_Character.Name)
		{
			string oldAvatar = PlayerProfile.CurrentCharacter.Name;
			PlayerProfile.CurrentCharacter = storeUIMyCharacter.m_Character;
			m_Hud.Refresh();
			foreach (GameObject obj in m_MyCharactersList)
			{
				StoreUIMyCharacter storeu = obj.GetComponent<StoreUIMyCharacter>();
				if (storeu.m_BuySticker.enabled && storeu.m_BuySticker.spriteName == "tag_selected")
				{
					storeu.m_BuySticker.enabled = false;
					storeu.m_StatusLabel.text = "Select";
					break;
				}
			}
			
			StoreUIMyCharacter storeUIMySelectedCharacter = m_SelectedCharacterObj.GetComponent<StoreUIMyCharacter>();
			storeUIMySelectedCharacter.m_BuySticker.enabled = true;
			storeUIMySelectedCharacter.m_BuySticker.spriteName = "tag_selected";
			storeUIMySelectedCharacter.m_StatusLabel.text = "Selected";
			
			GameEvents.LogEvent(@"Avatar-Change",new Dictionary<string, string>() { {"VIA",SceneManager.SceneAttributes["viaScene"].ToString() }, {"AU",storeUIMyCharacter.m_Character.Name}, {"AO", oldAvatar} });
			GAEvents.LogEvent(GAEvents.GAEventType.User,"Avatar-Change",new Dictionary<string, string>() { {"VIA",SceneManager.SceneAttributes["viaScene"].ToString() }, {"AU",storeUIMyCharacter.m_Character.Name}, {"AO", oldAvatar} });
		}
	}
	
	/// <summary>
	/// Stores the tapped cell for the later callbacks. It logs the name and product id, using
	/// placeholder text for any part that is null, then branches on ownership.
	/// </summary>
	void OnCharacterSelect(GameObject go)
	{	
		m_SelectedCharacterObj = go;
		StoreUIMyCharacter characterObj = go.GetComponent<StoreUIMyCharacter>();
		string characterName = string.Empty;
		string characterID = string.Empty;
		
		if (null != characterObj)
		{
			if (characterObj.m_Character != null)
			{
				characterName = characterObj.m_Character.Name;
				if (characterObj.m_Character._StoreItem != null)
				{
					characterID = characterObj.m_Character._StoreItem.ProductId;
				}
				else
				{
					characterID = "<characterObj.m_Character._StoreItem NULL>";
				}
			}
			else
			{
				characterName = characterID = "<characterObj.m_Character NULL>";
			}
		}
		else
		{
			characterName = characterID = "<characterObj NULL>";
		}
		
		Util.Log("[Store] Character Selected - " + characterName + " id:"+characterID);
		
		// Owned characters are equipped at once through SelectButonOnTap.
		if (characterObj.m_Character.IsPurchased)
		{
			SelectButonOnTap(null);
		}
		else
		{
			if (Application.isEditor)
			{
				// Shows coins when the player can afford them, otherwise the store item's default
				// price in dollars. For example, a 120-coin character with 500 coins shows "120
				// coins". OK then calls OnPurchaseConfirm.
				string priceText = PlayerProfile.Coins >= characterObj.m_Character.Coins ? string.Format("{0} coins", characterObj.m_Character.Coins) : string.Format("${0}", characterObj.m_Character._StoreItem._DefaultPrice);
				string costs = "Purchase " + characterObj.m_Character.Name + " for "+ priceText;
				m_Popup.m_sOkFunctionName = "OnPurchaseConfirm";
				m_Popup.Show(costs, PopUpType.StandardPopup, null);
			}
			else
			{
				// With no network, the selection is dropped and a message popup shows. The return
				// skips the tap logs below.
				if (Application.internetReachability == NetworkReachability.NotReachable)
				{
					m_SelectedCharacterObj = null;
					m_Popup.m_sOkFunctionName = "OnPopupCancel";
					m_Popup.Show("No Internet!\n\nPlease check your internet settings and try again later.", PopUpType.MessagePopup, null);
					return;
				}
				// The store reports back through OnInAppPurchaseDone.
				Store.Purchase(characterObj.m_Character, OnInAppPurchaseDone);
			}	

			GameEvents.LogEvent(@"Shop-b2-{0}-aTap",characterObj.m_Character.Name, new Dictionary<string, string>() { {"VIA",SceneManager.SceneAttributes["viaScene"].ToString() },{"ET","Coin"}, {"EN",characterObj.m_Character.Coins.ToString()}});
			GAEvents.LogEvent (GAEvents.GAEventType.Design,"Shop-b2-{0}-aTap",characterObj.m_Character.Name,new Dictionary<string, string>() { {"VIA",SceneManager.SceneAttributes["viaScene"].ToString() },{"ET","Coin"}, {"EN",characterObj.m_Character.Coins.ToString()}});
		}
		
	}
	
	/// <summary>
	/// Store callback for a device purchase; it reads the cell saved by OnCharacterSelect. Success
	/// equips the character, rebuilds the grid and shows the success popup. Failure and
	/// cancellation both add one to Store.GemsPurchaseCancelCount, and only failure shows a
	/// message. The selection is cleared whatever the status.
	/// </summary>
	void OnInAppPurchaseDone(PurchaseStatus status)
	{
		StoreUIMyCharacter characterObj = m_SelectedCharacterObj.GetComponent<StoreUIMyCharacter>();
		if (status == PurchaseStatus.Success)
		{
			PlayerProfile.CurrentCharacter = characterObj.m_Character;
			m_Hud.Refresh();
			if (GameManager.Instance.m_bSoundFXOn)
			{
				GetComponent<AudioSource>().PlayOneShot(m_InAppSound);
			}
			RePopulateMyCharactersGrid();
			m_SuccessMessageLabel.text = string.Format("Congratulations! You successfully purchased {0} ",characterObj.m_Character.Name);
			// The success icon uses the character's CharacterAtlas as its sprite name.
			m_PurchasedItemIcon.spriteName = characterObj.m_Character.CharacterAtlas;
			m_PurchasedItemIcon.MakePixelPerfect();
			m_PurchaseSuccessPopup.SetActive(true);
			GameEvents.LogEvent(@"Shop-b2-{0}-bPurchase",characterObj.m_Character.Name, new Dictionary<string, string>() { {"VIA",SceneManager.SceneAttributes["viaScene"].ToString() },{"ET","Dollar"}, {"EN",characterObj.m_Character._StoreItem.ProductId}});
		}
		else if(status == PurchaseStatus.Failure)
		{
			Store.GemsPurchaseCancelCount++;
			m_Popup.m_sOkFunctionName = "OnPopupCancel";
			m_Popup.Show("We cannot connect to the Store at the moment.\nPlease try again in a bit.", PopUpType.MessagePopup, null);	
			GameEvents.LogEvent(@"Shop-b2-{0}-bFailure",characterObj.m_Character.Name, new Dictionary<string, string>() { {"VIA",SceneManager.SceneAttributes["viaScene"].ToString() },{"ET","Dollar"}, {"EN",characterObj.m_Character._StoreItem.ProductId}});
			GAEvents.LogEvent (GAEvents.GAEventType.Error, @"Shop-b2-{0}-bFailure",characterObj.m_Character.Name, new Dictionary<string, string>() { {"VIA",SceneManager.SceneAttributes["viaScene"].ToString() },{"ET","Dollar"}, {"EN",characterObj.m_Character._StoreItem.ProductId}});
		}
		else if(status == PurchaseStatus.Cancelled)
		{			
			Store.GemsPurchaseCancelCount++;
			GameEvents.LogEvent(@"Shop-b2-{0}-bCancel",characterObj.m_Character.Name, new Dictionary<string, string>() { {"VIA",SceneManager.SceneAttributes["viaScene"].ToString() },{"ET","Dollar"}, {"EN",characterObj.m_Character._StoreItem.ProductId}});
			GAEvents.LogEvent (GAEvents.GAEventType.Error, @"Shop-b2-{0}-bCancel",characterObj.m_Character.Name, new Dictionary<string, string>() { {"VIA",SceneManager.SceneAttributes["viaScene"].ToString() },{"ET","Dollar"}, {"EN",characterObj.m_Character._StoreItem.ProductId}});
		}
		m_SelectedCharacterObj = null;
	}
	
	/// <summary>
	/// OK handler of the editor coin popup. Coins are taken only if the balance covers the price:
	/// 500 coins and a price of 120 leave 380. With too few coins, the character is still added and
	/// equipped with nothing deducted.
	/// </summary>
	void OnPurchaseConfirm()
	{
		StoreUIMyCharacter characterObj = m_SelectedCharacterObj.GetComponent<StoreUIMyCharacter>();
		Character character = characterObj.m_Character;
		bool havePlayerCoins = PlayerProfile.Coins >= character.Coins;
		if (havePlayerCoins)
		{
			PlayerProfile.Coins -= character.Coins;
		}
		PlayerProfile.AddCharacterToInventory(character);
		PlayerProfile.CurrentCharacter = character;
		m_Hud.Refresh();
		if (GameManager.Instance.m_bSoundFXOn)
		{
			GetComponent<AudioSource>().PlayOneShot(m_InAppSound);
		}
		RePopulateMyCharactersGrid();
		// Closes the coin popup through the shared cancel handler.
		OnPopupCancel();
		m_SuccessMessageLabel.text = string.Format("Congratulations! You successfully purchased {0} ",characterObj.m_Character.Name);
		m_PurchasedItemIcon.spriteName = characterObj.m_Character.CharacterAtlas;
		m_PurchasedItemIcon.MakePixelPerfect();
		m_PurchaseSuccessPopup.SetActive(true);
		
		m_SelectedCharacterObj = null;
		
		GameEvents.LogEvent(@"Shop-b2-{0}-bPurchase",characterObj.m_Character.Name, new Dictionary<string, string>() { {"VIA",SceneManager.SceneAttributes["viaScene"].ToString() },{"ET","Coin"}, {"EN",characterObj.m_Character.Coins.ToString()}});	
		GAEvents.LogEvent (GAEvents.GAEventType.Error, @"Shop-b2-{0}-bPurchase",characterObj.m_Character.Name, new Dictionary<string, string>() { {"VIA",SceneManager.SceneAttributes["viaScene"].ToString() },{"ET","Coin"}, {"EN",characterObj.m_Character.Coins.ToString()}});	
	}
	
	/// <summary>
	/// Shared close handler for store popups. If the popup is flagged as a character purchase, it
	/// counts one cancellation and clears the flag, so each flagged popup is counted once.
	/// </summary>
	void OnPopupCancel()
	{
		if (m_Popup.m_IsCharacterPurchase) 
		{
			CharacterManager.CharacterPurchaseCancelCount++;
			m_Popup.m_IsCharacterPurchase = false;
		}
		m_Popup.Close();
	}
	#endregion
}
