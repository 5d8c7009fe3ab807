/*
 * Shows one level marker on the map in one of three looks and reports taps. Callers set IsUnLocked
 * and SetProgress, then call PopulateCheckPoint. A locked level shows the lock icon with progress
 * reset to 0; progress below 1 shows the flag and progress bubble; 1 or more shows the trophy and
 * light beam. A tap sends m_CallbackMethodName to m_Target with this component as the argument.
 */
using UnityEngine;
public class LevelCheckPoint : MonoBehaviour
{
    public int m_iCheckPointSequenceId;
    public LevelInfo m_LevelInfo;

    public UISprite m_LevelIcon;
    public UISprite m_LightBeam;
    public UISprite m_FlagAnimation;
    public GameObject m_BubbleWithProgress;
    
    public GameObject m_Target;

    // The method that will be called on the parent
    public string m_CallbackMethodName = "OnLevelSelect";
    
    public bool m_bIsUnLocked = false;
    public bool m_bIsCurrentLevel = false;
    
    float m_CurrentProgress;

    public bool IsUnLocked
    {
        set
        {
            // Setting true changes only the flag; the look changes on the next PopulateCheckPoint.
            m_bIsUnLocked = value;

            // Call it if not unLocked
            if(!m_bIsUnLocked) 
            {
                ShowLock();
            }
        }
        
        get
        {
            return m_bIsUnLocked;
        }
    }
    
    public bool IsCurrentLevel
    {
        set
        {
            m_bIsCurrentLevel = value;
        }
        
        get
        {
            return m_bIsCurrentLevel;
        }
    }
    
	public void SetProgress(float progress)
	{
        m_CurrentProgress = progress;
        // The bubble must carry a UISlider that takes progress as its slider value, e.g. 0.5 fills
        // it halfway and keeps the flag look.
        m_BubbleWithProgress.GetComponent<UISlider>().sliderValue = progress;
	}

    void Start ()
    {
        // Set up the event handler for level select
        UIEventListener.Get(gameObject).onClick += LevelOnTap;
    }
    
    public void PopulateCheckPoint()
    {
        if(!m_bIsUnLocked) 
        {
            SetProgress(0.0f);
            ShowLock();
        } 
		else if(m_CurrentProgress < 1.0f) // if some progress is done, show the flag
        {
            PlayFlagAnimation();
        } 
		else
        {
            PlayTrophyGlowAnimation();
        }
    }
    
    void PlayTrophyGlowAnimation()
    {
        m_FlagAnimation.gameObject.active = false;
        m_LightBeam.gameObject.active = true;
        m_LevelIcon.gameObject.active = true;
        m_BubbleWithProgress.gameObject.active = false;
        
        m_LevelIcon.spriteName = "map_trophy_icon";
        m_LevelIcon.MakePixelPerfect();
    }
    
    void PlayFlagAnimation()
    {
        m_FlagAnimation.gameObject.active = true;
        m_LightBeam.gameObject.active = false;
        m_LevelIcon.gameObject.active = false;
        m_BubbleWithProgress.gameObject.active = true;
    }
    
    private void LevelOnTap(GameObject go) 
    {
        // Taps are forwarded whether or not the level is unlocked; the receiver can read
        // IsUnLocked from the component it gets.
        if(m_Target != null && m_CallbackMethodName != null) 
        {
            m_Target.SendMessage(m_CallbackMethodName,this);   
        }
    }
    private void ShowLock()
    {
        m_FlagAnimation.gameObject.active = false;
        m_LevelIcon.gameObject.active = true;
        m_BubbleWithProgress.gameObject.active = false;
        
        
        m_LevelIcon.spriteName = "map_lock_icon";
        m_LevelIcon.MakePixelPerfect();
    }
}
