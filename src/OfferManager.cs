using System.Collections.Generic;

public class OfferManager
{
    private static string _CharacterNameToOffer;

    /// <summary>
    /// Reading this re-checks storage and may clear the stored "offer_valid" flag. Setting it
    /// writes that flag.
    /// </summary>
    public static bool IsOfferPresent 
    { 
        get { return IsOfferValid(); }
        private set { LocalStorage.Instance.SetBool("offer_valid", value); } 
    }
    public static string CharacterNameToOffer 
    { 
        get 
        { 
            // Called for its side effect: it refreshes the cached name from the characters not yet
            // purchased.
            IsOfferValid();
            return _CharacterNameToOffer; 
        } 
    }
    public static Character CharacterToOffer 
    { 
        get 
        { 
            return CharacterManager.GetCharacterByName(CharacterNameToOffer); 
        } 
    }

    /// <summary>
    /// Logs in first if needed, then shows the invite dialog. Inviting at least three friends adds
    /// the character. The callback gets false on failed login, fewer than three friends, an unknown
    /// name or a failed inventory add. The offer is cleared only on true.
    /// </summary>
    public static void ConsumeOffer(string characterToConsume, System.Action<bool> callback)
    {
        //
        // This method clears the offer when consumed and then invokes the callback.
        //
        System.Action<bool> callbackAndCeanup = (status) =>
        {
            if (status)
            {
                // Offer was successfully consumed, remove it so it cannot be used again.
                IsOfferPresent = false;
            }
            if (callback != null)
            {
                callback(status);
            }
        };

        System.Action consumeOffer = () =>
        {
            bool status = false;

            Util.Log("[Offermanager] Calling invite dialog");
            GameManager.Instance.Facebook.ShowInviteDialog((friends) =>
            {
                Util.Log("[Offermanager] Invited - " + (friends != null ? friends.Count : 0));
                if (friends != null && friends.Count >= 3)
                {
                    Character characterRequested = CharacterManager.GetCharacterByName(characterToConsume);
                    if (characterRequested != null)
                    {
                        Util.Log("[OfferManager] Adding '" + characterToConsume + "' to inventory");
                        status = PlayerProfile.AddCharacterToInventory(characterRequested);
                    }
                }
                callbackAndCeanup(status);
            });
        };
        if (GameManager.Instance.Facebook.IsLoggedIn)
        {
            consumeOffer();
        }
        else
        {
            GameManager.Instance.Facebook.Login((status, profile) =>
            {
                if (status == FacebookAuthStatus.Success)
                {
                    // If the user was not logged in, he would have logged in and now needs to invite his friends.
                    consumeOffer();
                }
                else
                {
                    // Inform caller that the action wasnt performed as expected
                    callbackAndCeanup(false);
                }
            });
        }
    }

    /// <summary>
    /// Check if an offer is present inside the local storage.
    /// If offer is present, it checks if the character offered is no longer available with the player.
    /// If a new character can be offered, it replaces the 'character offered' with the new one. 
    /// This saves a lot of popups every time the user attempts to buy a character until an offer becomes available.
    /// </summary>
    /// <returns>True if the offer is available for the user to claim.</returns>
    private static bool IsOfferValid()
    {
        bool offerValid = LocalStorage.Instance.GetBoolOrDefault("offer_valid");
        if (offerValid)
        {
            // offer exists...
            _CharacterNameToOffer = GetRandomCharacterToOffer(_CharacterNameToOffer);
            // If character offered is null it means that there is nothing to give and offer is no longer valid.
            if (_CharacterNameToOffer == null)
            {
                IsOfferPresent = false;
                offerValid = false;
            }
        }
        return offerValid;
    }

    /// <summary>
    /// Keeps the current pick while it is still unpurchased, so the offered character stays stable
    /// between calls. Otherwise it takes the first unpurchased character in AllCharacters order.
    /// Returns null when everything is purchased.
    /// </summary>
    private static string GetRandomCharacterToOffer(string currentlySelectedCharacter)
    {
        List<string> purchasable = new List<string>();
        foreach (Character character in CharacterManager.AllCharacters)
        {
            if (!character.IsPurchased)
            {
                purchasable.Add(character.Name);
            }
        }
        if (purchasable.Contains(currentlySelectedCharacter))
        {
            // Select the same one as before
            return currentlySelectedCharacter;
        }
        return purchasable.Count > 0 ? purchasable[0] : null;
    }
}
