/*
 * Fills and runs the popup shown when a zone needs a higher character level. It shows the player's
 * current character and up to two characters of the required level, and offers closing or opening
 * the character store. Start hooks the two buttons, and ShowPopupForLevel must be called with the
 * level to fill the text and character slots.
 */
using UnityEngine;
using System.Collections.Generic;

//------------------------------------------------------------------------------
// CharacterUpgradePopupScript : 
//------------------------------------------------------------------------------
public class CharacterUpgradePopupScript : MonoBehaviour
{
    public UILabel              m_MessageHeader;
    public UILabel              m_MessageDetails;
    public GameObject           m_CloseButton;
    public GameObject           m_ChangeAvatar;
    public StoreUIMyCharacter   m_UnlockedChacacter_01;
    public StoreUIMyCharacter   m_UnlockedChacacter_02;
    public UISprite             m_MyCharacterSmall;
    public UISprite             m_MyCharacterBig;

	void Start () 
    {
        UIEventListener.Get(m_CloseButton).onClick += new UIEventListener.VoidDelegate(CloseButtonOnTap);
        UIEventListener.Get(m_ChangeAvatar).onClick += new UIEventListener.VoidDelegate(ChangeAvatarButtonOnTap);
    }
    
    //--------------------------------------------------------------------------
    // ShowPopupForLevel : 
    //--------------------------------------------------------------------------
    public void ShowPopupForLevel( LevelInfo levelInfo )
    {
        // Both sprites take the current character's sprite name. MakePixelPerfect sizes each one
        // to its sprite, then the small one is halved: a 200×300 sprite ends at 100×150 in the
        // small image.
        m_MyCharacterSmall.spriteName = PlayerProfile.CurrentCharacterName;    
        m_MyCharacterBig.spriteName = PlayerProfile.CurrentCharacterName;
        m_MyCharacterSmall.MakePixelPerfect();
        m_MyCharacterBig.MakePixelPerfect();
        Vector3 scale = m_MyCharacterSmall.cachedTransform.localScale;
        m_MyCharacterSmall.cachedTransform.localScale = new Vector3(scale.x * 0.5f, scale.y * 0.5f, scale.z); 

        // Both the header and the details text show the zone's MinimumCharacterLevel.
        m_MessageHeader.text  = string.Format("Congratulations! Zone {0} unlocked!", levelInfo.Zone.MinimumCharacterLevel );
        m_MessageDetails.text = string.Format("You need an updated level {0} character to play this zone", levelInfo.Zone.MinimumCharacterLevel );
        
        List<Character> charactersWithLevel = CharacterManager.GetCharactersWithLevel( levelInfo.Zone.MinimumCharacterLevel );
        // Only the first two characters of the required level are shown, each scaled to 70% after
        // pixel-perfect sizing. With one character, the second slot is hidden; with none, the
        // first slot is hidden.
        if( null != charactersWithLevel && charactersWithLevel.Count > 0 )
        {
            Character characterInfo = charactersWithLevel[0];
            m_UnlockedChacacter_01.m_AvatarName.text	= characterInfo.Name;
            m_UnlockedChacacter_01.m_Level.text			= string.Format("Level {0}", characterInfo.DefaultLevel);
            m_UnlockedChacacter_01.m_CharacterSprite.spriteName	= characterInfo.CharacterAtlas;
            m_UnlockedChacacter_01.m_CharacterSprite.MakePixelPerfect();
            scale = m_UnlockedChacacter_01.m_CharacterSprite.cachedTransform.localScale;
            m_UnlockedChacacter_01.m_CharacterSprite.cachedTransform.localScale = new Vector3(scale.x * 0.7f, scale.y * 0.7f, scale.z);

            if( charactersWithLevel.Count > 1  )
            {
                characterInfo = charactersWithLevel[1];
                m_UnlockedChacacter_02.m_AvatarName.text	= characterInfo.Name;
                m_UnlockedChacacter_02.m_Level.text			= string.Format("Level {0}", characterInfo.DefaultLevel);
                m_UnlockedChacacter_02.m_CharacterSprite.spriteName	= characterInfo.CharacterAtlas;
                m_UnlockedChacacter_02.m_CharacterSprite.MakePixelPerfect();
                scale = m_UnlockedChacacter_02.m_CharacterSprite.cachedTransform.localScale;
                m_UnlockedChacacter_02.m_CharacterSprite.cachedTransform.localScale = new Vector3(scale.x * 0.7f, scale.y * 0.7f, scale.z);
            }else
            {
                m_UnlockedChacacter_02.gameObject.SetActive( false );
            }
        }else
        {
                m_UnlockedChacacter_01.gameObject.SetActive( false );  
        }
    }

    //--------------------------------------------------------------------------
    // CloseButtonOnTap :
    //--------------------------------------------------------------------------
    private void CloseButtonOnTap( GameObject go )
    {
        // Hidden first so the popup disappears at once, since Unity finishes the destroy later in
        // the frame.
        this.gameObject.SetActive( false );
        DestroyObject( this.gameObject );
    }
    
    //--------------------------------------------------------------------------
    // ChangeAvatarButtonOnTap :
    //--------------------------------------------------------------------------
    private void ChangeAvatarButtonOnTap( GameObject go )
    {
        //Push the my character
        SceneManager.SceneAttributes.Remove("viaScene");
        // The entry is cleared first so that Add sets a single 'viaScene' value on every tap. The
        // store scene is then pushed on top.
        SceneManager.SceneAttributes.Add("viaScene","CharUpgrade");
        SceneManager.PushScene("StoreMyCharactersScene", false );
    }
}
