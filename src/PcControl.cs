/*
 * Drives the player hero's on-screen sprite animation, health value, health bars, and hit, heal
 * and victory effects. Start subscribes to Messenger events for healing, poison attack, restart
 * and two GAF buttons, builds a hidden green bar effect under m_Thumb, and begins the idle loop.
 * Public calls such as Attack, Damage and the win and death methods, plus the event handlers,
 * start coroutines that swap atlas and animation settings in PlayHeroAni. Several of those clips
 * chain back to idle after the clip's length. Health changes reach the front bar, the label and
 * the GAME_OVER broadcast only through CallDamage, while SetBgHealthPoint moves the background bar
 * separately.
 */
using UnityEngine;
using System.Collections;

public class PcControl: MonoBehaviour {
  public GameObject slashEffect;
  public GameObject bloodEffect;
  public GameObject m_HealAniPrefab;
  public GameObject m_DamageAniPrefab;
  public GameObject m_VictoryAniPrefab;
  public UISlider hpBar;
  public UISlider hpBgBar;
  public UILabel PcHealth;
  /// <summary>
  /// Fraction of MAX_HEALTH, between 0 and 1, used as the target sliderValue for both health bars.
  /// </summary>
  private float healthPoint;
  /// <summary>
  /// Current health in points; CallDamage clamps it to 0 at the bottom and HealthIncBy caps it at
  /// MAX_HEALTH.
  /// </summary>
  public float currHeath;
  private static float MAX_HEALTH = 950.0f;

  private UISprite sprite;
  private UISpriteAnimation sAnimation;

  /// <summary>
  /// Kept in a field, unlike the heal and damage effects, so GAF_nextButtonTapped can destroy it
  /// early.
  /// </summary>
  private GameObject go_VictoryPartical;

  public GameObject m_RedMask;

  public GameObject m_LabelPrefab;

  public GameObject m_Thumb;
  public GameObject m_fx_Bar_Green_Prefabs;
  private GameObject fx_bar_Green;


  // Use this for initialization
  void Start () {

    Messenger.AddListener<float>("HEALTH_INC_BUTTON_TAPPED", HealthIncBy);
    Messenger.AddListener<float>("POISON_ATTACK_BUTTON_TAPPED", PoisonAttack);
    Messenger.AddListener("RESTART_GAME", ReStart);
    Messenger.AddListener("GAF_NEXT_BUTTON_TAPPED", GAF_nextButtonTapped);
    Messenger.AddListener("GAF_CLOSE_BUTTON_TAPPED", GAF_nextButtonTapped);

    // The green bar effect must exist before CallMeterFX runs, since that coroutine toggles this
    // object without checking for null.
    fx_bar_Green = NGUITools.AddChild (m_Thumb, m_fx_Bar_Green_Prefabs);
    fx_bar_Green.name = "bar_Green";     
    fx_bar_Green.transform.localScale = new Vector3 (1, 1, 1);
    fx_bar_Green.transform.localEulerAngles = new Vector3 (0, 90, 0);
    fx_bar_Green.transform.localPosition = new Vector3 (0, -10, -3);
    fx_bar_Green.SetActive (false);


    sprite = GetComponent<UISprite>();
    sAnimation = GetComponent<UISpriteAnimation>();


    StartCoroutine(PlayHeroAni(0, _TORLAVIK.Constant.HeroAniTypes.IDEAl));
    currHeath = MAX_HEALTH;

    if(currHeath <= 0) {
      healthPoint = 0;
      currHeath = 0;
    }
    else {
      // With health just set to MAX_HEALTH this works out to 950 / 950 = 1, a full bar.
      healthPoint = currHeath / MAX_HEALTH;
    }
    this.PcHealth.text = "" + (int)currHeath;

    ReSizeGameObjects ();     
  }

  private void ReSizeGameObjects() {
    float d = (float) Screen.width / (float) Screen.height;
    float retinaScale = d - 1.775f;

    UIAnchor parentAnchor = transform.parent.gameObject.GetComponent<UIAnchor>();
    // Keeps the anchor's vertical offset and sets its horizontal offset to 0.
    parentAnchor.relativeOffset.Set(0.0f, parentAnchor.relativeOffset.y);
  }

  /// <summary>
  /// Moves the background bar to the current healthPoint over 1 s with a quartic ease-out, so it
  /// trails the front bar that CallDamage moves in 0.5 s; the green effect shows for 1 s starting
  /// now.
  /// </summary>
  public void SetBgHealthPoint(){ 
    Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms()
        .Prop("sliderValue", healthPoint)
        .Ease(Holoville.HOTween.EaseType.EaseOutQuart);
      Holoville.HOTween.HOTween.To( hpBgBar, 1f, parms ); // Here we specify the target and duration

    StartCoroutine(CallMeterFX (0, 1f));
  }

  public void Attack() {
    StartCoroutine(PlayHeroAni(0, _TORLAVIK.Constant.HeroAniTypes.ATTACK));
  }
  
  /// <summary>
  /// Subtracts the full MAX_HEALTH, so from any positive health the result is zero or below; for
  /// example, 300 becomes -650, which CallDamage later clamps to 0. Returns early once health is
  /// already 0 or less.
  /// </summary>
  public void Damage() {
    if(currHeath <= 0) {
      return;
      }
      
    StartCoroutine(PlayHeroAni(0.2f, _TORLAVIK.Constant.HeroAniTypes.DAMAGE));
      
    float fValue = MAX_HEALTH;
    currHeath = currHeath - fValue;
      
    // After 1 s the floating label shows the loss as a negative number, -950.
    StartCoroutine (AddLabale (1f, fValue * -1));   
    StartCoroutine(CallDamageParticalAni(0.5f));
  }
  
  /// <summary>
  /// Shared by damage and healing. After the delay it turns currHeath into healthPoint and tweens
  /// the front bar and label. If health is 0 or below 0.7 s later, it starts the death clip and
  /// broadcasts GAME_OVER with true. After a heal currHeath stays positive, so only the bar and
  /// label update.
  /// </summary>
  private IEnumerator CallDamage(float delay) {
    yield return new WaitForSeconds(delay);
      
    if(currHeath <= 0) {
      healthPoint = 0;
      currHeath = 0;
    }
    else {
      healthPoint = currHeath / MAX_HEALTH;
    }
      
    Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms()
        .Prop("sliderValue", healthPoint)
        .Ease(Holoville.HOTween.EaseType.EaseOutQuart);
    Holoville.HOTween.HOTween.To( hpBar, 0.5f, parms );  // Here we specify the target and duration
      
            
    this.PcHealth.text = "" + (int)currHeath;
      
    yield return new WaitForSeconds(0.7f);
      
    if(currHeath <= 0) {
      StartCoroutine(PlayHeroAni(0, _TORLAVIK.Constant.HeroAniTypes.DEATH));
      Messenger.Broadcast<bool>("GAME_OVER", true);    
    }
  }
  
  public void PlayHeroDeathAni() {
    StartCoroutine(PlayHeroAni(0.8f, _TORLAVIK.Constant.HeroAniTypes.DEATH)); 
  }
  
  /// <summary>
  /// The win clip begins 0.5 s from now and chains from the first cheer into the looping second
  /// cheer.
  /// </summary>
  public void PlayHeroWinAni() {
    StartCoroutine(PlayHeroAni(0.5f, _TORLAVIK.Constant.HeroAniTypes.CHEER_UP_1)); 
  } 

  /// <summary>
  /// Waits for the delay, then loads the clip's atlas from Resources under Animation/Hero/ and sets
  /// the first frame, name prefix, speed and looping. Non-looping clips other than death schedule a
  /// later call of this same coroutine.
  /// </summary>
  private IEnumerator PlayHeroAni(float delay, _TORLAVIK.Constant.HeroAniTypes aniTypes) {
    // Components are fetched here too, so calls that arrive before Start has run still find them.
    if (!sprite) {
      sprite = GetComponent<UISprite>();
    }

    if (!sAnimation) {
      sAnimation = GetComponent<UISpriteAnimation>();
    }

    yield return new WaitForSeconds(delay);
      
    string resAppropriatePath = "Animation/Hero/";
    // Rewinds the animation before its settings change, so the new clip begins from its first
    // frame.
    sAnimation.ResetToBeginning();
    
    switch(aniTypes) {
      case _TORLAVIK.Constant.HeroAniTypes.IDEAl:      
      resAppropriatePath += "hero_ideal";
      sprite.atlas = Resources.Load(resAppropriatePath, typeof(UIAtlas)) as UIAtlas;
      sprite.spriteName = "hero_ideal_01";
        
      sprite.MakePixelPerfect ();
        
      sAnimation.namePrefix = "hero_ideal_";
      sAnimation.framesPerSecond = 8;
      sAnimation.loop = true;

      break;
      
      case _TORLAVIK.Constant.HeroAniTypes.ATTACK:
      resAppropriatePath += "hero_attack";
      sprite.atlas = Resources.Load(resAppropriatePath, typeof(UIAtlas)) as UIAtlas;
      sprite.spriteName = "hero_attack_01";

      sprite.MakePixelPerfect ();
        
      sAnimation.namePrefix = "hero_attack_";
      sAnimation.framesPerSecond = 8;
      sAnimation.loop = false;
      
      // Clip length is frames over framesPerSecond; with 8 frames at 8 fps that is 1 s, plus 0.1
      // s, before idle resumes.
      float d = (float)sAnimation.frames / (float)  sAnimation.framesPerSecond;
      Util.Log ("  d " + d);
      d += 0.1f;
      Util.Log ("  d " + d);
      StartCoroutine(PlayHeroAni (d, _TORLAVIK.Constant.HeroAniTypes.IDEAl));
      break;
      
    case _TORLAVIK.Constant.HeroAniTypes.DAMAGE:
      // This extra 0.5 s adds to the caller's delay. After Damage's 0.2 s the pose changes at 0.7
      // s, CallDamage updates the bar at 1.2 s, and the death check runs at 1.9 s.
      yield return new WaitForSeconds(0.5f);

      StartCoroutine (CallDamage (0.5f));

      // Both red mask calls drive the same TweenAlpha and each resets it. The second, at 0.5 s,
      // takes over from the first at alpha 0.6 and raises it to 0.8; the later one at damageDelay
      // fades it back to 0.
      StartCoroutine(CallRedMask (0.0f, 0.2f, 0.6f));
      StartCoroutine(CallRedMask (0.5f, 0.6f, 0.8f));


      GetComponent<AudioSource> ().PlayOneShot(heroPainNormalEffect);
      
      resAppropriatePath += "hero_damage";
      sprite.atlas = Resources.Load(resAppropriatePath, typeof(UIAtlas)) as UIAtlas;
      sprite.spriteName = "hero_damage_01";
      
      sprite.MakePixelPerfect ();
        
      sAnimation.namePrefix = "hero_damage_";
      sAnimation.framesPerSecond = 4;
      sAnimation.loop = false;

      // At 4 fps, 6 frames give 1.5 s, plus 0.5 s, so idle returns and the mask starts fading 2 s
      // after this point.
      float damageDelay = (float)sAnimation.frames /  (float) sAnimation.framesPerSecond;
      damageDelay += 0.5f;

      StartCoroutine(PlayHeroAni (damageDelay, _TORLAVIK.Constant.HeroAniTypes.IDEAl));
      StartCoroutine(CallRedMask (damageDelay, 0.8f, 0.0f));
      break;
      
    case _TORLAVIK.Constant.HeroAniTypes.HEALTH_INC:
      
      GetComponent<AudioSource> ().PlayOneShot(HealPurchaseEffect);
      resAppropriatePath += "hero_cheer2";
      sprite.atlas = Resources.Load(resAppropriatePath, typeof(UIAtlas)) as UIAtlas;
      sprite.spriteName = "hero_cheer2_01";
      sprite.MakePixelPerfect ();
      
      sAnimation.namePrefix = "hero_cheer2_";
      sAnimation.framesPerSecond = 8;
      sAnimation.loop = true;
      
      // The looping heal cheer is cut off after a fixed 1.5 s by switching back to idle.
      StartCoroutine(PlayHeroAni (1.5f, _TORLAVIK.Constant.HeroAniTypes.IDEAl));

      break;
      
    case _TORLAVIK.Constant.HeroAniTypes.CHEER_UP_1:
      GetComponent<AudioSource> ().PlayOneShot(heroWinEffect);

      StartCoroutine (CallVictoryParticalAni (0));
      
      
      resAppropriatePath += "hero_cheer1";
      sprite.atlas = Resources.Load(resAppropriatePath, typeof(UIAtlas)) as UIAtlas;
      sprite.spriteName = "hero_cheer1_01";
      sprite.MakePixelPerfect ();
      
      
      sAnimation.namePrefix = "hero_cheer1_";
      sAnimation.framesPerSecond = 8;
      sAnimation.loop = false;

      // No padding here: the looping second cheer starts as soon as the first cheer's frames have
      // played, and stays until another clip replaces it.
      float cheerDelay = (float)sAnimation.frames /  (float) sAnimation.framesPerSecond;
      StartCoroutine(PlayHeroAni (cheerDelay, _TORLAVIK.Constant.HeroAniTypes.CHEER_UP_2));
      break;
      
    case _TORLAVIK.Constant.HeroAniTypes.CHEER_UP_2:

      
      
      resAppropriatePath += "hero_cheer2";
      sprite.atlas = Resources.Load(resAppropriatePath, typeof(UIAtlas)) as UIAtlas;
      sprite.spriteName = "hero_cheer2_01";
      sprite.MakePixelPerfect ();
      
      
      sAnimation.namePrefix = "hero_cheer2_";
      sAnimation.framesPerSecond = 8;
      sAnimation.loop = true;
      break;
      
    // The death clip does not loop and schedules no return to idle, so its last frame remains.
    case _TORLAVIK.Constant.HeroAniTypes.DEATH:
      GetComponent<AudioSource> ().PlayOneShot(heroDeathEffect);

      resAppropriatePath += "hero_death";
      sprite.atlas = Resources.Load(resAppropriatePath, typeof(UIAtlas)) as UIAtlas;
      sprite.spriteName = "hero_death_01";
      sprite.MakePixelPerfect ();
      
      
      sAnimation.namePrefix = "hero_death_";
      sAnimation.framesPerSecond = 8;
      sAnimation.loop = false;
      break;
    }
  }

  /// <summary>
  /// Each voice getter returns null while sound effects are off, otherwise it loads a random
  /// variant. Integer Random.Range excludes its upper bound, so this picks 1 to 4, and the getters
  /// using 6 pick 1 to 5.
  /// </summary>
  private AudioClip heroDeathEffect {
      get {
            if(!GameManager.Instance.m_bSoundFXOn) {
                    return null;
            }
          
          return Resources.Load<AudioClip>("sound/hero_vo/hero_death_grunt_"+Random.Range(1,5));
      }
  }

  private AudioClip heroPainCriticalEffect {
      get {
          if(!GameManager.Instance.m_bSoundFXOn) {
                  return null;
          }
          return Resources.Load<AudioClip>("sound/hero_vo/hero_pain_critical_"+Random.Range(1,6));
      }
  }

  private AudioClip heroPainNormalEffect {
      get {
          if(!GameManager.Instance.m_bSoundFXOn) {
                  return null;
          }
          return Resources.Load<AudioClip>("sound/hero_vo/hero_pain_normal_"+Random.Range(1,6));
      }
  }

  private AudioClip heroPainMildEffect {
      get {
          if(!GameManager.Instance.m_bSoundFXOn) {
                  return null;
          }
          return Resources.Load<AudioClip>("sound/hero_vo/hero_pain_mild_"+Random.Range(1,6));
      }
  }

  private AudioClip heroWinEffect {
      get {
          if(!GameManager.Instance.m_bSoundFXOn) {
                  return null;
          }
          return Resources.Load<AudioClip>("sound/hero_vo/hero_cheer_"+Random.Range(1,6));
      }
  }

  private AudioClip HealPurchaseEffect {
      get {
          if(!GameManager.Instance.m_bSoundFXOn) {
                  return null;
          }
          return Resources.Load<AudioClip>("sound/ui/menu_heal_purchase");
      }
  }

  /// <summary>
  /// After the delay, restarts the red mask fade, going linearly from the given alpha to the target
  /// over 0.8 s, once.
  /// </summary>
  private IEnumerator CallRedMask(float delay, float from, float to) {
    yield return new WaitForSeconds(delay);

    TweenAlpha tp = m_RedMask.GetComponent<TweenAlpha>();

    tp.ResetToBeginning();
    tp.from = from;
    tp.to = to;
    tp.delay = 0.0f; 
    tp.duration = 0.8f;
    tp.method = UITweener.Method.Linear;
    tp.style = UITweener.Style.Once;
    tp.Play (true);  
  }

  /// <summary>
  /// Hides the tile grid, plays the heal clip after 0.2 s, and caps health at MAX_HEALTH (900 + 200
  /// gives 950). The label appears at 0.5 s and CallDamage updates the bar and text at 1 s. The
  /// green effect shows from 1 s to 1.5 s, and the grid returns at 2 s.
  /// </summary>
  private void HealthIncBy(float fValue) {
    Messenger.Broadcast ("HIDE_TILE_GRID");
    StartCoroutine(PlayHeroAni(0.2f, _TORLAVIK.Constant.HeroAniTypes.HEALTH_INC));
      print (" [ HERO ] HealthIncBy : " + fValue);
    currHeath = currHeath + fValue;
      
    if(currHeath> MAX_HEALTH) {
      currHeath = MAX_HEALTH;
    }

    StartCoroutine(CallDamage(1f));  

    StartCoroutine (CallShowTiles (2f));             
    // The label shows the requested amount, even when the cap made the actual gain smaller.
    StartCoroutine (AddLabale (0.5f , fValue));
    StartCoroutine (CallMeterFX (1.0f, 0.5f)); 
    
    StartCoroutine(CallHealParticalAni(0f));
  }

  private IEnumerator CallVictoryParticalAni(float delay) {
    yield return new WaitForSeconds(delay);

    go_VictoryPartical = (GameObject) Instantiate(m_VictoryAniPrefab);
    go_VictoryPartical.AddComponent<FX_AutoDestruct>().DestroyWaitTime =_TORLAVIK.Constant.HealExplosionDestroyWaitTime;
    go_VictoryPartical.transform.parent = this.transform;
    // Places the effect at 35% of the sprite's width and 40% of its height in local space,
    // parented to the hero so it moves with it.
    go_VictoryPartical.transform.localPosition = new Vector3 (this.gameObject.GetComponent<UISprite>().width*.35f, this.gameObject.GetComponent<UISprite>().height*.40f, 0);
  }
  
  private IEnumerator CallHealParticalAni(float delay) {
    yield return new WaitForSeconds(delay);
    
    GameObject instance = (GameObject) Instantiate(m_HealAniPrefab);
    instance.AddComponent<FX_AutoDestruct>().DestroyWaitTime =_TORLAVIK.Constant.HealExplosionDestroyWaitTime;
    instance.transform.parent = this.transform;
    instance.transform.localPosition = new Vector3 (this.gameObject.GetComponent<UISprite>().width*.30f, this.gameObject.GetComponent<UISprite>().height*.20f, 0);
  }

  private IEnumerator CallDamageParticalAni(float delay) {
    yield return new WaitForSeconds(delay);
    
    GameObject instance = (GameObject) Instantiate(m_DamageAniPrefab);
    instance.AddComponent<FX_AutoDestruct>().DestroyWaitTime =_TORLAVIK.Constant.HeroDamageExplosionDestroyWaitTime;
    instance.transform.parent = this.transform;
    instance.transform.localPosition = new Vector3 (this.gameObject.GetComponent<UISprite>().width*.40f, this.gameObject.GetComponent<UISprite>().height*.40f, 0);
  }

  private IEnumerator CallShowTiles(float delay) {
    yield return new WaitForSeconds(delay);
    
    Messenger.Broadcast ("SHOW_TILE_GRID");
  }
  
  /// <summary>
  /// Ignores fValue and only plays the attack clip after 0.5 s.
  /// </summary>
  private void PoisonAttack(float fValue) {
    StartCoroutine(PlayHeroAni(.5f, _TORLAVIK.Constant.HeroAniTypes.ATTACK));
  }

  private IEnumerator AddLabale(float delay, float digit) {
    yield return new WaitForSeconds(delay);

    GameObject instance = NGUITools.AddChild(this.gameObject.transform.parent.gameObject, m_LabelPrefab);
    instance.transform.localScale = new Vector3 (1, 1, 1);
    // Integer Random.Range excludes the maximum, so x falls in 120 to 139 and y in 270 to 299,
    // with z at -10.
    Vector3 pos = new Vector3 (UnityEngine.Random.Range (120, 140), UnityEngine.Random.Range (270, 300), -10);
    
    instance.GetComponentInChildren<LabelAniScript>().InitLable(digit, pos);
  }

  /// <summary>
  /// Shows the green bar effect after the first delay and hides it after the second.
  /// </summary>
  private IEnumerator CallMeterFX(float delayVisiable, float delayInVisiable) {
    yield return new WaitForSeconds (delayVisiable);
    fx_bar_Green.SetActive (true);
    
    yield return new WaitForSeconds (delayInVisiable);
    fx_bar_Green.SetActive (false);
  }
  private void ReStart() {
    // The same five listeners that Start adds are registered again right after Messenger.Cleanup.
    Messenger.Cleanup();
    
    Messenger.AddListener<float>("HEALTH_INC_BUTTON_TAPPED", HealthIncBy);
    Messenger.AddListener<float>("POISON_ATTACK_BUTTON_TAPPED", PoisonAttack);
    Messenger.AddListener("RESTART_GAME", ReStart);
    Messenger.AddListener("GAF_NEXT_BUTTON_TAPPED", GAF_nextButtonTapped);
    Messenger.AddListener("GAF_CLOSE_BUTTON_TAPPED", GAF_nextButtonTapped);

    StartCoroutine(PlayHeroAni(0, _TORLAVIK.Constant.HeroAniTypes.IDEAl));
    currHeath = MAX_HEALTH;
    
    if(currHeath <= 0) {
      healthPoint = 0;
      currHeath = 0;
    }
    else {
      healthPoint = currHeath / MAX_HEALTH;
    }
    
    this.PcHealth.text = "" + (int)currHeath;   

    // Zero-duration tweens snap both bars to full instead of animating them.
    Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms()
      .Prop("sliderValue", 1)
      .Ease(Holoville.HOTween.EaseType.EaseOutQuart);
    Holoville.HOTween.HOTween.To( hpBar, 0, parms );  // Here we specify the target and duration
    
    parms = new Holoville.HOTween.TweenParms()
      .Prop("sliderValue", 1)
      .Ease(Holoville.HOTween.EaseType.EaseOutQuart);
    Holoville.HOTween.HOTween.To(hpBgBar, 0, parms);
  }

  /// <summary>
  /// Handles both the GAF next and close events; removes the victory effect if it still exists.
  /// </summary>
  private void GAF_nextButtonTapped() {
    if(go_VictoryPartical) {
      Destroy(go_VictoryPartical);
    }
  }
}
