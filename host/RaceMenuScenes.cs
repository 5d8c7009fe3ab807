// The menu scenes around a race: the challenge screen before it ("ChallengeScene"), the character store
// ("StoreMyCharactersScene"), the friends leaderboard ("Leaderboard") and the results screen ("WinningScreen").
using System;
using System.Collections.Generic;
using UnityEngine;
using static Widgets;

/// <summary>
/// Registers four scene builders, each building a hierarchy under a UI camera around one screen
/// script. Each builder creates that script's labels, sprites, buttons and popups and stores them
/// in its fields. Shared helpers build the challenge rows, friend cells and friends grid used by
/// both the challenge and results screens. The migration popup, character card and leaderboard row
/// are handed to Engine.Asset as builder methods. Parts the screen scripts reveal later start
/// inactive, and each builder ends with Build.Fill on its root. CardName renames each store card to
/// its character's name so Program's name-based commands can find it.
/// </summary>
public static class RaceMenuScenes
{
	public static void Register()
	{
		Engine.RegisterScene("ChallengeScene", BuildChallengeScene);
		Engine.RegisterScene("StoreMyCharactersScene", BuildStoreScene);
		Engine.RegisterScene("Leaderboard", BuildLeaderboard);
		Engine.RegisterScene("WinningScreen", BuildWinningScreen);
	}

	// ---------------------------------------------------------------- shared pieces

	/// <summary>One challenge row: tick, description, award and the response line (shown by the code when needed).</summary>
	static UIChallengeItem ChallengeRow(string name, Transform parent, float y)
	{
		// Child names are prefixed with the row name, for example "Challenge1Tick", so rows stay
		// distinct to the name-based click and show commands.
		UIChallengeItem row = Build.Add<UIChallengeItem>(name, parent);
		row.transform.localPosition = new Vector3(0f, y, 0f);
		row.m_TickMark = Sprite(name + "Tick", row.transform, "popup_quest");
		row.m_ChallengeText = Label(name + "Text", row.transform, "");
		row.m_AwardIcon = Sprite(name + "AwardIcon", row.transform, "hud_coin");
		row.m_AwardCount = Label(name + "Award", row.transform, "");
		// The award icon, award count and response line are all inactive when the row is built.
		row.m_AwardIcon.gameObject.SetActive(false);
		row.m_AwardCount.gameObject.SetActive(false);
		row.m_ChallengeResponse = Label(name + "Response", row.transform, "");
		row.m_ChallengeResponse.gameObject.SetActive(false);
		return row;
	}

	/// <summary>One friend's cell: picture, best time and three stars.</summary>
	static FriendListItem FriendCell(string name, Transform parent)
	{
		FriendListItem item = Build.Add<FriendListItem>(name, parent);
		// The picture object carries both UITexture and ImageDownloader. m_Time holds the label's
		// GameObject, not the UILabel itself.
		item.m_ProfilePic = Build.Obj(name + "Picture", item.transform, typeof(UITexture), typeof(ImageDownloader));
		item.m_Time = Label(name + "Time", item.transform, "").gameObject;
		item.m_StarsList = new List<UISprite>();
		for (int i = 1; i <= 3; i++)
		{
			// Three grey stars are added in order Star1 to Star3, so index 0 of m_StarsList is the
			// first star.
			item.m_StarsList.Add(Sprite(name + "Star" + i, item.transform, "star_grey"));
		}
		return item;
	}

	/// <summary>The friends block of the challenge and results screens: its title, a grid of four rows, the no-friends line and the loader.</summary>
	static GameObject FriendsGrid(Transform parent, out List<FriendListItem> rows, out UILabel noFriends, out UISprite loader)
	{
		Label("FriendsTitle", parent, "Friends");
		// Only the four friend cells are children of the grid, so only they are laid out at 70
		// units a row. The title, no-friends line and loader are siblings under the parent, and
		// all of them stay active at build.
		GameObject grid = Build.Obj("FriendsGrid", parent, typeof(UIGrid));
		UIGrid layout = grid.GetComponent<UIGrid>();
		layout.arrangement = UIGrid.Arrangement.Vertical;
		layout.cellHeight = 70f;
		rows = new List<FriendListItem>();
		for (int i = 1; i <= 4; i++)
		{
			rows.Add(FriendCell("Friend" + i, grid.transform));
		}
		noFriends = Label("NoFriendsLabel", parent, "None of your friends has raced this level yet.");
		loader = Sprite("Loader", parent, "loader");
		return grid;
	}

	// ---------------------------------------------------------------- ChallengeScene: the level's challenges before a race

	static void BuildChallengeScene()
	{
		Transform cam = UiCamera();
		GameObject anchor = Build.Obj("Anchor", cam);
		ChallengePopupScript screen = Build.Add<ChallengePopupScript>("ChallengePopup", anchor.transform);
		Transform t = screen.transform;

		Label("ChallengesTitle", t, "Challenges");
		screen.m_MapName = Label("MapName", t, "");
		screen.m_ChallengesList = new List<UIChallengeItem>();
		for (int i = 1; i <= 3; i++)
		{
			// For i = 1, 2, 3 the rows sit at y = 40, -20 and -80.
			screen.m_ChallengesList.Add(ChallengeRow("Challenge" + i, t, 100f - 60f * i));
		}
		screen.m_PlayButton = Button("PlayButton", t, "Play");
		screen.m_BackButton = Button("BackButton", t, "Back");
		screen.m_HintButton = Button("HintButton", t, "?");

		// The out parameters write straight into the screen's fields, so the grid's rows,
		// no-friends label and loader are the ones the script uses.
		screen.m_FriendsGrid = FriendsGrid(t, out screen.m_FriendsList, out screen.m_NoFriendsLabel, out screen.m_Loader);

		// The button shows its message itself, so `show` names the object to tap.
		GameObject facebookButton = Button("FacebookLoginButton", t, "");
		// The button's own label becomes the login message, starting empty. The sprite is a child
		// of the same button object.
		FacebookLoginButton facebook = facebookButton.AddComponent<FacebookLoginButton>();
		facebook.m_ButtonImage = Sprite("FacebookButtonImage", facebook.transform, "fb_login");
		facebook.m_Message = facebookButton.GetComponent<UILabel>();
		screen.m_FacebookLoginButton = facebook;

		screen.m_Popup = Popup("Popup", t, "Ok", "Cancel");
		screen.m_Popup.gameObject.SetActive(false);
		// The screen receives the asset built by BuildMigrationPopup rather than an object in this
		// scene.
		screen.m_AccoutMigrationPopupPrefab = Engine.Asset(BuildMigrationPopup);

		Build.Fill(cam.parent.gameObject);
	}

	/// <summary>The account-migration question: OK keeps the local progress, Cancel takes the online one.</summary>
	public static GameObject BuildMigrationPopup()
	{
		// A null parent makes the popup a top-level object. OK carries the local-progress caption
		// and Cancel the online one.
		PopUp popup = Popup("AccountMigrationPopup", null, "Keep local progress", "Download online progress");
		return Build.Fill(popup.gameObject);
	}

	// ---------------------------------------------------------------- StoreMyCharactersScene: the character cards

	static void BuildStoreScene()
	{
		Transform cam = UiCamera();
		StoreMyCharactersScene store = Build.Add<StoreMyCharactersScene>("StoreMyCharactersScene", cam);
		Transform t = store.transform;
		store.m_AudioSource = store.gameObject.AddComponent<AudioSource>();
		// Both clips are made with a length of 1 and are played through the AudioSource added on
		// the line above.
		store.m_CharacterPurchaseSound = new AudioClip("CharacterPurchase", 1f);
		store.m_InAppSound = new AudioClip("InAppPurchase", 1f);

		UISprite background = Sprite("Background", t, "store_bg");
		// The background is sized to 1280 by 800.
		background.width = 1280;
		background.height = 800;
		store.m_BackgroundTexture = background.gameObject;
		Label("StoreTitle", t, "Characters");
		store.m_Hud = MenuScenes.Hud(t);
		store.m_BackButton = Button("BackButton", t, "Back");

		store.m_MyCharactersSection = Build.Obj("MyCharactersSection", t);
		// The clipped panel and the grid are looked up from components of this list, not created
		// anew. The 300 passed here equals the card collider's width.
		store.m_CharactersDragablePanel = DragableList("CharactersPanel", "CharactersGrid", store.m_MyCharactersSection.transform, UIGrid.Arrangement.Horizontal, 300f);
		store.m_ClippedPanel = store.m_CharactersDragablePanel.GetComponent<UIPanel>();
		store.m_CharactersGrid = store.m_CharactersDragablePanel.m_MainGrid.GetComponent<UIGrid>();
		store.m_MyCharacterPrefab = Engine.Asset(BuildCharacterCard);
		store.m_SelectButton = Button("SelectButton", t, "Select");
		// Select starts hidden, as do the popup and the purchase-success group below.
		store.m_SelectButton.SetActive(false);

		store.m_Popup = Popup("Popup", t, "Ok", "Cancel");
		store.m_Popup.gameObject.SetActive(false);

		store.m_PurchaseSuccessPopup = Build.Obj("PurchaseSuccessPopup", t);
		store.m_SuccessMessageLabel = Label("SuccessMessage", store.m_PurchaseSuccessPopup.transform, "");
		store.m_PurchasedItemIcon = Sprite("PurchasedItemIcon", store.m_PurchaseSuccessPopup.transform, "");
		store.m_SuccessPopupButton = Button("SuccessOkButton", store.m_PurchaseSuccessPopup.transform, "Ok");
		store.m_PurchaseSuccessPopup.SetActive(false);

		Build.Fill(cam.parent.gameObject);
	}

	/// <summary>A character card: taps go to the store's OnCharacterSelect through JuneDragablePanelContent.</summary>
	static GameObject BuildCharacterCard()
	{
		// The card starts named "CharacterCard" and keeps that name unless CardName finds a
		// character on Start.
		GameObject card = Build.Obj("CharacterCard", null, typeof(StoreUIMyCharacter), typeof(JuneDragablePanelContent),
			typeof(BoxCollider), typeof(CenterOnObject), typeof(CardName), typeof(UILabel));
		// The tap area is 300 by 420, matching the card spacing of 300 in the character list.
		card.GetComponent<BoxCollider>().size = new Vector3(300f, 420f, 1f);
		card.GetComponent<JuneDragablePanelContent>().m_bAddUIEventListener = true;
		card.GetComponent<CenterOnObject>().m_bFindDragablePanel = true;
		StoreUIMyCharacter ui = card.GetComponent<StoreUIMyCharacter>();
		Transform t = card.transform;
		ui.m_CharacterSprite = Sprite("CharacterSprite", t, "");
		ui.m_CharacterSprite.transform.localPosition = new Vector3(0f, 60f, 0f);
		// The avatar name is the UILabel on the card root itself, so show lists it under the
		// card's own name.
		ui.m_AvatarName = card.GetComponent<UILabel>();
		ui.m_BuySticker = Sprite("Sticker", t, "tag_new");
		ui.m_PriceSection = Build.Obj("PriceSection", t);
		Sprite("PriceCoinIcon", ui.m_PriceSection.transform, "hud_coin");
		ui.m_Level = Label("Price", ui.m_PriceSection.transform, "");
		ui.m_StatusButton = Build.Obj("StatusButton", t);
		ui.m_StatusButtonBG = Sprite("StatusButtonBG", ui.m_StatusButton.transform, "button");
		ui.m_StatusLabel = Label("Status", ui.m_StatusButton.transform, "");
		return Build.Fill(card);
	}

	// ---------------------------------------------------------------- Leaderboard: the friends' best rows per world

	static void BuildLeaderboard()
	{
		Transform cam = UiCamera();
		LeaderboardScript board = Build.Add<LeaderboardScript>("Leaderboard", cam);
		Transform t = board.transform;
		Label("LeaderboardTitle", t, "Friends");
		board.m_Separators = Build.Obj("Separators", t);
		// Four headers are built, World1Header to World4Header, all under Separators.
		for (int zone = 1; zone <= 4; zone++)
		{
			Label("World" + zone + "Header", board.m_Separators.transform, "World " + zone);
		}
		// The rows come from BuildLeaderboardRow and are laid out vertically at 90 units apart.
		board.m_ItemsDragablePanel = DragableList("LeaderboardPanel", "LeaderboardGrid", t, UIGrid.Arrangement.Vertical, 90f);
		board.m_LeaderboardItemPrefab = Engine.Asset(BuildLeaderboardRow);

		// Here the loader is stored as a GameObject, whereas the friends grid stores it as a
		// UISprite.
		board.m_Loader = Sprite("Loader", t, "loader").gameObject;
		board.m_Message = Label("Message", t, "");
		board.m_Message.gameObject.SetActive(false);
		board.m_BackButton = Button("BackButton", t, "Back");
		board.m_FacebookButton = Button("InviteButton", t, "Invite friends");
		board.m_ShareButton = Button("ShareButton", t, "Share");

		Build.Fill(cam.parent.gameObject);
	}

	/// <summary>One rank: its number (the first label) and one friend cell per world.</summary>
	static GameObject BuildLeaderboardRow()
	{
		GameObject row = Build.Obj("LeaderboardRow", null, typeof(JuneDragablePanelContent), typeof(BoxCollider));
		row.GetComponent<JuneDragablePanelContent>().m_bAddUIEventListener = true;
		Label("Rank", row.transform, "");
		for (int zone = 1; zone <= 4; zone++)
		{
			FriendListItem cell = FriendCell("World" + zone, row.transform);
			// For zones 1 to 4 the cells sit at x = -100, 100, 300 and 500.
			cell.transform.localPosition = new Vector3(-300f + 200f * zone, 0f, 0f);
		}
		return Build.Fill(row);
	}

	// ---------------------------------------------------------------- WinningScreen: the results after a race

	static void BuildWinningScreen()
	{
		Transform cam = UiCamera();
		MenuScript menu = Build.Add<MenuScript>("WinningScreen", cam);
		Transform t = menu.transform;
		menu.gameObject.AddComponent<AudioSource>();
		// All three result clips have a length of 2 and share the AudioSource added on the line
		// above.
		menu.m_WinSound = new AudioClip("Win", 2f);
		menu.m_RunnerUp = new AudioClip("RunnerUp", 2f);
		menu.m_LoseSound = new AudioClip("Lose", 2f);

		// The podium: four animated racers with their names, snapped to the anchors by Podium.
		GameObject podiumRoot = Build.Obj("Podium", t);
		Podium podium = podiumRoot.AddComponent<Podium>();
		menu.m_PlayersAnimatedSprite = new tk2dSpriteAnimator[4];
		menu.m_PlayerNames = new UILabel[4];
		Transform[] anchors = new Transform[4];
		for (int i = 0; i < 4; i++)
		{
			// The places are at x = -300, -100, 100 and 300, and place 0 is raised by 60.
			Vector3 place = new Vector3(-300f + 200f * i, i == 0 ? 60f : 0f, 0f);
			anchors[i] = Build.Obj("Anchor" + (i + 1), podiumRoot.transform).transform;
			anchors[i].localPosition = place;
			GameObject racer = Build.Obj("Podium" + (i + 1), podiumRoot.transform, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
			menu.m_PlayersAnimatedSprite[i] = racer.GetComponent<tk2dSpriteAnimator>();
			// The names are siblings of the racer sprites, not their children, placed 80 units
			// below each place.
			menu.m_PlayerNames[i] = Label("Podium" + (i + 1) + "Name", podiumRoot.transform, "");
			menu.m_PlayerNames[i].transform.localPosition = place + new Vector3(0f, -80f, 0f);
		}
		// Anchors and racer transforms are wired by the same index, so First sits on Anchor1 and
		// so on.
		podium.Anchor1 = anchors[0];
		podium.Anchor2 = anchors[1];
		podium.Anchor3 = anchors[2];
		podium.Anchor4 = anchors[3];
		podium.First = menu.m_PlayersAnimatedSprite[0].transform;
		podium.Second = menu.m_PlayersAnimatedSprite[1].transform;
		podium.Third = menu.m_PlayersAnimatedSprite[2].transform;
		podium.Fourth = menu.m_PlayersAnimatedSprite[3].transform;
		menu.m_PodiumAdjust = podium;

		// Single-player results: challenges, coins and time, the coin breakdown button and the friends' times.
		menu.m_SinglePlayerResults = Build.Obj("SinglePlayerResults", t);
		Transform results = menu.m_SinglePlayerResults.transform;
		Label("ChallengesTitle", results, "Challenges");
		menu.m_ChallengesList = new List<UIChallengeItem>();
		for (int i = 1; i <= 3; i++)
		{
			menu.m_ChallengesList.Add(ChallengeRow("Challenge" + i, results, 100f - 60f * i));
		}
		Label("CoinsCaption", results, "Coins");
		menu.m_TotalCoinsLabel = Label("TotalCoins", results, "");
		Label("TimeCaption", results, "Time");
		menu.m_TimeTaken = Label("TimeTaken", results, "");
		foreach (UILabel label in new[] { menu.m_TotalCoinsLabel, menu.m_TimeTaken })
		{
			// Each label pulses from scale 1 to 1.3 over 0.3 seconds, and the menu object receives
			// the tween event.
			TweenScale pulse = Tween<TweenScale>(label.gameObject, 0.3f);
			pulse.from = Vector3.one;
			pulse.to = new Vector3(1.3f, 1.3f, 1f);
			pulse.eventReceiver = menu.gameObject;
		}
		// The 0.3 delay equals the tween length, so the time pulses just as the coin pulse ends.
		menu.m_TimeTaken.GetComponent<TweenScale>().delay = 0.3f;
		menu.m_CoinsDetailsButton = Button("CoinsDetailsButton", results, "Details");
		// The friends block is built inside the results group, so hiding the results also hides
		// it.
		menu.m_FriendsGrid = FriendsGrid(results, out menu.m_FriendsList, out menu.m_NoFriendsLabel, out menu.m_Loader);
		menu.m_SinglePlayerResults.SetActive(false);

		// The coin breakdown, opened by the details button.
		menu.m_CoinsPopup = Build.Obj("CoinsPopup", t);
		Transform coins = menu.m_CoinsPopup.transform;
		// Each line makes a "<name>Caption" label plus an empty value label, and only the value
		// label is stored.
		menu.m_CoinsPowerCollected = CoinLine("CoinsPowerCollected", "Powers collected", coins);
		menu.m_CoinsEarlyCompletion = CoinLine("CoinsEarlyCompletion", "Early finish", coins);
		menu.m_CoinsOpponentHit = CoinLine("CoinsOpponentHit", "Opponents hit", coins);
		menu.m_CoinsHitsByOpponent = CoinLine("CoinsHitsByOpponent", "Hits taken", coins);
		menu.m_CoinsDeaths = CoinLine("CoinsDeaths", "Deaths", coins);
		menu.m_CoinsPopupOkButton = Button("CoinsPopupOkButton", coins, "Ok");
		menu.m_CoinsPopup.SetActive(false);

		// The bottom buttons, and the low-energy box that replaces them.
		menu.m_BottomCenter = Build.Obj("BottomCenter", t);
		Transform bottom = menu.m_BottomCenter.transform;
		menu.m_PlayAgainButton = Button("PlayAgainButton", bottom, "Play again");
		menu.m_PlayNextButton = Button("NextButton", bottom, "Next");
		// Next starts hidden while Play again, Rate us and the share buttons start shown.
		menu.m_PlayNextButton.SetActive(false);
		menu.m_RateUsButton = Button("RateUsButton", bottom, "Rate us");
		menu.m_EmailShareButton = Button("EmailShareButton", bottom, "E-mail");
		menu.m_FacebookShareButton = Button("FacebookShareButton", bottom, "Share");

		menu.m_LowEnergyPopup = Build.Obj("LowEnergyPopup", t);
		Label("LowEnergyMessage", menu.m_LowEnergyPopup.transform, "Out of energy! Wait for it to refill or ask your friends.");
		menu.m_LowEnergyOkButton = Button("LowEnergyOkButton", menu.m_LowEnergyPopup.transform, "Ok");
		// The low-energy box and the general popup below start inactive.
		menu.m_LowEnergyPopup.SetActive(false);

		menu.m_PopUpWindow = Popup("Popup", t, "Ok", "Cancel");
		menu.m_PopUpWindow.gameObject.SetActive(false);

		Build.Fill(cam.parent.gameObject);
	}

	static UILabel CoinLine(string name, string caption, Transform parent)
	{
		Label(name + "Caption", parent, caption);
		return Label(name, parent, "");
	}
}

/// <summary>
/// Names a store card after the character it shows, so a typed `click Bruce` taps that card.
/// </summary>
public class CardName : MonoBehaviour
{
	void Start()
	{
		StoreUIMyCharacter card = GetComponent<StoreUIMyCharacter>();
		// A card without a StoreUIMyCharacter or without a character keeps its "CharacterCard"
		// name.
		if (card != null && card.m_Character != null)
		{
			// After this, click and type address the card by its character's name.
			name = card.m_Character.Name;
		}
	}
}
