/*
 * Fills an NGUI scroll view's grid with one prefab instance per data item. Populate creates each
 * instance under m_MainGrid, passes the instance and its item to a converter, can record the
 * instance, and repositions the grid. The static Populate methods are converters that copy one
 * data type into the item component. ClearDraggablePanel empties the grid before a new fill. The
 * converter runs after the instance is parented, so it can shift children relative to the prefab
 * layout.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class JuneDragablePanel : UIScrollView 
{
    public Transform m_MainGrid;

    public void ClearDraggablePanel() 
    {
        // Destroy takes effect at the end of the frame, so the old children are still under
        // m_MainGrid until then.
        foreach(Transform child in m_MainGrid) 
        {
            Destroy(child.gameObject);
        } //end foreach
    }
	
	/// <summary>
	/// Items are created in list order, and an empty list creates nothing. The prefab must carry
	/// JuneDragablePanelContent, or setting its click listener throws. itemsList, when given, has
	/// the new objects appended without being cleared first. m_MainGrid must have a UIGrid, which
	/// is repositioned after each item.
	/// </summary>
	public void Populate<T>(GameObject m_ContentPrefab, Action<GameObject> clickHandler, List<T> list, Action<T,GameObject> converter, List<GameObject> itemsList = null) 
	{
        foreach (T item in list) 
		{
            var itemObject = Instantiate(m_ContentPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            // Setting parent keeps the world transform, so local position and scale are reset
            // afterwards to put the instance at the grid origin at unit scale before the grid lays
            // it out.
            itemObject.transform.parent = m_MainGrid;
            itemObject.transform.localPosition = Vector3.zero;
            itemObject.transform.localScale = Vector3.one;
            
            // set the event handler
            itemObject.GetComponent<JuneDragablePanelContent>().OnClickListener = clickHandler;

            converter(item, itemObject);
			
			if(itemsList != null) {
				itemsList.Add(itemObject);
			}
			// Re position the grid after items are created.
            m_MainGrid.GetComponent<UIGrid>().Reposition();
        }
    }
    
    /// <summary>
    /// Works like the other overload but sets no click listener, so the prefab does not need
    /// JuneDragablePanelContent.
    /// </summary>
    public void Populate<T>(GameObject m_ContentPrefab, List<T> list, Action<T,GameObject> converter, List<GameObject> itemsList = null, GameObject target = null) 
	{
        foreach (T item in list) 
		{
            var itemObject = Instantiate(m_ContentPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            itemObject.transform.parent = m_MainGrid;
            itemObject.transform.localPosition = Vector3.zero;
            itemObject.transform.localScale = Vector3.one;

            converter(item, itemObject);
			
			if(itemsList != null) {
				itemsList.Add(itemObject);
			}
			// Re position the grid after items are created.
            m_MainGrid.GetComponent<UIGrid>().Reposition();
        }
    }
	
	// populate my characters 
    public static void PopulateMyCharacters(Character character, GameObject go) 
	{
        // Converter for the character store: the prefab must carry StoreUIMyCharacter, and the
        // character is kept on it.
        StoreUIMyCharacter charObj = go.GetComponent<StoreUIMyCharacter>();
        charObj.m_Character = character;

        charObj.m_CharacterSprite.spriteName = character.CharacterAtlas;
        charObj.m_CharacterSprite.MakePixelPerfect();
        Vector3 spriteScale = charObj.m_CharacterSprite.transform.localScale;
        // Shrinks the pixel-perfect size to 90 percent on x and y, e.g. a 200 by 100 sprite
        // becomes 180 by 90; z is kept.
        charObj.m_CharacterSprite.transform.localScale = new Vector3(spriteScale.x * 0.9f, spriteScale.y * 0.9f, spriteScale.z);

        charObj.m_AvatarName.text = character.Name;
	    charObj.m_Level.text = string.Empty;
	    
        // Unpurchased characters show their coin cost and a buy sticker; purchased ones hide the
        // price section and show their select state.
        if(!character.IsPurchased) 
		{                
            // Show coins for this character
            charObj.m_Level.text = string.Format("{0}", character.Coins);
                
            // Have the status button
            charObj.m_StatusButtonBG.spriteName = "button";
            
            // Update the label with cash
			charObj.m_StatusLabel.text = "$0.99";
			
            // If its a gem purchase change the sticker
            if(character.IsOnlyGemPurchase) {
                charObj.m_BuySticker.spriteName = "tag_lock";
            } else {
                charObj.m_BuySticker.spriteName = "tag_new";
            }
        } else {
			charObj.m_PriceSection.SetActive(false);
			
			Vector3 oldSpritePosition = charObj.m_CharacterSprite.transform.localPosition;
			charObj.m_CharacterSprite.transform.localPosition = new Vector3(oldSpritePosition.x, oldSpritePosition.y - 50 , oldSpritePosition.z);
			
			// The current character is matched by Name, so two characters that share a name would
			// both show as selected.
			if (PlayerProfile.CurrentCharacter.Name == character.Name) {
				charObj.m_BuySticker.spriteName = "tag_selected";
			} else {
                charObj.m_BuySticker.enabled = false;
			}
			
			charObj.m_StatusButtonBG.spriteName = "green_button";
			if(PlayerProfile.CurrentCharacter.Name == character.Name) {
				charObj.m_StatusLabel.text = "Selected";
			} else {
				charObj.m_StatusLabel.text = "Select";
			}
		}
    }
    
    /// <summary>
    /// Converter for a friend row without a detail line: it hides m_Details and lowers the name by
    /// 12 units. Each instance comes fresh from the prefab, so the offset is applied once per row.
    /// </summary>
    public static void PopulateAskForLives(FacebookFriend friend, GameObject go) 
	{
        GiftItem giftItem = go.GetComponent<GiftItem>();
        giftItem.m_FriendsName.text = friend.Name;
        giftItem.m_ProfilePic.GetComponent<ImageDownloader>().ShowImageFromURL(friend.ImageURL);
        giftItem.m_FacebookFriend = friend;

        giftItem.m_Details.gameObject.SetActive(false);
        Vector3 lp = giftItem.m_FriendsName.cachedTransform.localPosition;
        giftItem.m_FriendsName.cachedTransform.localPosition = new Vector3(lp.x, lp.y - 12f, lp.z);
    }
    
    // populate gifts
    public static void PopulateGifts(Gift gift, GameObject go) 
	{
        // Uses the same GiftItem layout as PopulateAskForLives, but the detail line is shown with
        // the gift's prompt and the name stays at its prefab position.
        GiftItem giftItem = go.GetComponent<GiftItem>();
            giftItem.m_FriendsName.text = gift.Name;
            giftItem.m_ProfilePic.GetComponent<ImageDownloader>().ShowImageFromURL(gift.FacebookPicture);
            giftItem.m_Gift = gift;
        giftItem.m_Details.gameObject.SetActive(true);
        giftItem.m_Details.text = gift.GiftPrompt;
    }
    
    public static void PopulateMapThumbnail (LevelInfo levelInfo, GameObject go) 
	{
        // Set the name to key
        go.name = levelInfo.LevelNumber.ToString();
        UISprite sprite = go.GetComponentInChildren<UISprite>();
        // The checks run in order and the first substring match wins, so a map name containing
        // both "Woodland" and "Polaris" gets woodland_island. A name that matches none keeps the
        // prefab's sprite.
        if (levelInfo.MapName.Contains("Woodland")) {
            sprite.spriteName = "woodland_island";
        } else if (levelInfo.MapName.Contains("Polaris")) {
            sprite.spriteName = "snow_island";
        } else if (levelInfo.MapName.Contains("Downtown")) {
            sprite.spriteName = "dessert_island";
        }
    }

    /// <summary>
    /// One row holds one friend rank across the four zones, one FriendListItem per zone. It expects
    /// at least four items in the prefab and four entries in the array, and a null entry hides that
    /// zone's cell. The row label uses the first zone that has an entry.
    /// </summary>
    public static void PopulateLeaderboard (Leaderboard[] leaderboards, GameObject go) {
        // get the leaderboard items.
        var items = go.GetComponentsInChildren<FriendListItem>();
        
        // set the row number for each row
        go.GetComponentInChildren<UILabel>().text = Array.Find(leaderboards, l => l != null).Row.ToString();
        
        // GetComponentsInChildren returns only active FriendListItems, in hierarchy order, so the
        // prefab's four cells must be active and ordered by zone. Array.Find above needs one
        // non-null entry. Rows built by LeaderboardScript always have one, because a row is
        // created only when some zone has a record at that rank.
        for(int i=0;i<4;i++) {
            var item = items[i];
            if (null != item) {
                if (leaderboards[i] != null) {
                    // The best time is rounded to two decimals, e.g. 12.3456 shows as 12.35.
                    item.m_Time.GetComponent<UILabel>().text = string.Format("{0}", Math.Round(leaderboards[i].BestTime, 2));
                    item.ShowStars(leaderboards[i].ChallengesCount);
                    item.m_ProfilePic.GetComponent<ImageDownloader>().ShowImageFromURL(leaderboards[i].FacebookPicture);
                    item.gameObject.SetActive(true);
                } else {
                    item.gameObject.SetActive(false);
                }
            }
        } 
    }
}
