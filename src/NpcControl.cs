/*
 * Drives one on-screen bat enemy: its health, its NGUI sprite animations, its attack lunge, and
 * the poison status shown over it. Damage and poison reach it through public calls and Messenger
 * events. Each path takes health off at once, then runs timed coroutines for the label, particles,
 * front health bar, background health bar and, at zero, a GAME_OVER broadcast. PlayEnemyAni is the
 * single animation state switch, and damage states queue a return to idle on their own. All
 * position tweens reuse the one TweenPosition component on this object, so each new tween
 * reconfigures and replaces the one before it.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class NpcControl : MonoBehaviour {
	public GameObject bloodEffect;
	public GameObject slashEffect;

	/// <summary>
	/// Damage particle prefabs, indexed by the aniType passed to Damage; a value outside the array
	/// throws when the particle is spawned.
	/// </summary>
	public GameObject[] arrDamageAniPrefab;

	public GameObject fx_Poison_FumesPrefab;
	public GameObject fx_Poison_DamagePrefab;
	public GameObject m_PoisonMark;
	public UILabel m_lbl_PoisonDamageChance;
	/// <summary>
	/// Live poison particle instance; it has no auto-destruct, so it is removed only by Damage
	/// after the charges run out, by DYING, by ReStart or by GAF_nextButtonTapped.
	/// </summary>
	private GameObject go_PoisonDamage;

	public UISlider hpBar;
	public UISlider hpBgBar;
	public UILabel NpcHealth;
    public GameObject m_Shadow;
	
	/// <summary>
	/// Full health; every health ratio and every reset is measured against this value.
	/// </summary>
	private static float MAX_HEALTH = 550f; 
	
	/// <summary>
	/// Health as a 0..1 fraction of MAX_HEALTH, used as the target of both slider tweens.
	/// </summary>
	private float healthPoint;  
	/// <summary>
	/// Raw health points; Damage can push this below zero until CallDamage clamps it.
	/// </summary>
	public float currHeath;
	
	public GameObject m_LabelPrefab;
    private UISprite sprite;

    private UISpriteAnimation sAnimation;

	public GameObject m_Thumb;
	public GameObject m_fx_Bar_Green_Prefabs;

	private GameObject fx_bar_Green;

	private bool isPoisonActiveted = false;
	/// <summary>
	/// Poison charges left; each Damage hit while poisoned uses one.
	/// </summary>
	private int iPoisonDamageChance = 0;

	
	// Use this for initialization
	void Start () {
		Messenger.AddListener<float>("POISON_ATTACK_BUTTON_TAPPED", PoisonAttackHealthDecBy);

		Messenger.AddListener("RESTART_GAME", ReStart);
		Messenger.AddListener("GAF_NEXT_BUTTON_TAPPED", GAF_nextButtonTapped);
		

        sprite = GetComponent<UISprite>();
        sAnimation = GetComponent<UISpriteAnimation>();

        // Starts the looping idle animation; health is set to full further down in this same call,
        // before the coroutine's zero delay ends.
        StartCoroutine(PlayEnemyAni(0f, _TORLAVIK.Constant.EnemyAniTypes.IDEAl)); 


		// Green flash effect over the health bar thumb; it is created hidden and shown only
		// briefly by CallMeterFX.
		fx_bar_Green = NGUITools.AddChild(m_Thumb, m_fx_Bar_Green_Prefabs);
		fx_bar_Green.name = "bar_Green";
		fx_bar_Green.transform.localScale = new Vector3 (1f,1f,1f);
		fx_bar_Green.transform.localEulerAngles = new Vector3(0f, -90f, 0f);
		fx_bar_Green.SetActive(false);
			
		
		currHeath = MAX_HEALTH;
		if (currHeath <= 0)
		{
			healthPoint = 0;
			currHeath = 0;
		}
		else
		{
			healthPoint = currHeath / MAX_HEALTH; 
		}
		
		NpcHealth.text = ""+ (int)currHeath;
        ReSizeGameObjects();
	}

    private void ReSizeGameObjects()
    {
        // Difference between the screen aspect and 1.775; for example, 16:10 gives 1.6 - 1.775 =
        // -0.175.
        float rScale = (((float)Screen.width / (float)Screen.height)-1.775f);

        UIAnchor mUIAnchor = transform.parent.gameObject.GetComponent<UIAnchor>();

        // Scales the anchor's x offset by 1 + rScale * 0.15, so the 16:10 example gives 0.97375
        // times the old x.
        mUIAnchor.relativeOffset.Set(mUIAnchor.relativeOffset.x + (mUIAnchor.relativeOffset.x * rScale * 0.15f), mUIAnchor.relativeOffset.y);
	}
	// Update is called once per frame
	void Update () {
        if (currHeath > 0)
        {
            // Keeps the shadow under the bat while it is alive; the two-argument Vector3 sets z to
            // 0.
            m_Shadow.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y); 
        }
	}
	
	//Called after your health had changed.
	public void SetBgHealthPoint()
	{
		// The background bar eases to the same ratio over 1 second, trailing the front bar that
		// CallDamage has already moved.
		TweenParms parms = new TweenParms().Prop("sliderValue", healthPoint).Ease(EaseType.EaseOutQuart); 
		
		HOTween.To(hpBgBar, 1f, parms);
		StartCoroutine(CallMeterFX(0f, 1f));
	}
	
	public void Attack(){
        StartCoroutine(PlayEnemyAni(0f, _TORLAVIK.Constant.EnemyAniTypes.ATTACK));  
    }
    
    //If Your Character was attacked, you just have to call this function using all your scripts:
	public void Damage(int aniType)
	{		
		// A dead or dying enemy ignores further hits, and any value of zero or below counts as
		// dead.
		if (currHeath <= 0)
			return;

        StartCoroutine(PlayEnemyAni(0f, _TORLAVIK.Constant.EnemyAniTypes.DAMAGE));  
			
		// Every hit costs a flat 200, so full health drops 550 -> 350 -> 150 -> -50, and the third
		// hit is fatal.
		float DmgValue = 200f; 
		currHeath -= DmgValue;
		
		// Bars, number and game-over check wait 1.5 seconds so they land after the hit animation.
		StartCoroutine(CallDamage(1.5f));



		StartCoroutine(AddLabale(0f, DmgValue*-1));
        StartCoroutine(CallDamageParticalAni(0f, aniType));
		
		// Each hit while poisoned uses one charge; with the 2 charges set by a poison attack, the
		// second hit hides the mark and destroys the fumes effect 3 seconds later.
		if (isPoisonActiveted && iPoisonDamageChance > 0) {
			iPoisonDamageChance --;
			m_lbl_PoisonDamageChance.text = ""+iPoisonDamageChance;
			if(0>=iPoisonDamageChance){
				isPoisonActiveted = false;
				m_PoisonMark.SetActive(false);

				Destroy(go_PoisonDamage, 3f);
			}
		}
	}

    IEnumerator CallDamageParticalAni(float delay, int aniType)
    {
        yield return new WaitForSeconds (delay);

        // Parented to this bat at z -5 and removed by FX_AutoDestruct after the configured wait.
        GameObject instance = (GameObject)Instantiate(arrDamageAniPrefab[aniType]);
        instance.AddComponent<FX_AutoDestruct>().DestroyWaitTime = _TORLAVIK.Constant.EnemyDamageExplosionDestroyWaitTime;

        instance.transform.parent = transform;
        instance.transform.localPosition = new Vector3 (0, 0, -5);
    }

	IEnumerator CallDamage(float delay){
		yield return new WaitForSeconds (delay);
		
		// Clamps negative health from Damage; for example 150 left gives 150 / 550 ≈ 0.27 on the
		// bars.
		if (currHeath <= 0)
		{
			healthPoint = 0;
			currHeath = 0;
		}
		else
		{
			healthPoint = currHeath / MAX_HEALTH; 
		}
		
		TweenParms parms = new TweenParms().Prop("sliderValue", healthPoint).Ease(EaseType.EaseOutQuart);  
		HOTween.To(hpBar, 0.3f, parms);
		
		NpcHealth.text = "" + (int)currHeath;
		
		// The background bar moves half a second after the front bar, which leaves a visible trail
		// of the lost health.
		yield return new WaitForSeconds (.5f);
		SetBgHealthPoint();

        // The GAME_OVER broadcast happens only after both bars have started their tweens.
        if (currHeath <= 0f)
        {
            Messenger.Broadcast("GAME_OVER", false);
        }
	}
	
	 IEnumerator PlayEnemyAni(float delay, _TORLAVIK.Constant.EnemyAniTypes aniTypes){
		if (sprite)
			sprite = GetComponent<UISprite>();
		
		if (sAnimation)
			sAnimation = GetComponent<UISpriteAnimation>();
		
		yield return new WaitForSeconds (delay); 

		
        string resAppropriatePath = "Animation/Enemy/";

		// Every state restarts the sprite animation from its first frame before it swaps atlas and
		// prefix.
		sAnimation.ResetToBeginning();
		
		
		switch(aniTypes){
		case _TORLAVIK.Constant.EnemyAniTypes.IDEAl:
            ShadowAlphaChange(0, 1);
            // Idle while dead shows a single frame, drops the bat 75 units, then moves on to DYING
            // after 0.3 seconds.
            if (currHeath <= 0f)
            {
                resAppropriatePath += "bat_ideal";
                sprite.atlas = Resources.Load(resAppropriatePath, typeof(UIAtlas)) as UIAtlas;
                sprite.spriteName = "bat_ideal_06";
                sprite.MakePixelPerfect();
                FallingDownPosAni(0.3f);
                StartCoroutine(PlayEnemyAni(0.3f, _TORLAVIK.Constant.EnemyAniTypes.DYING));
            }
            else
            {
                
                resAppropriatePath += "bat_ideal";
                sprite.atlas = Resources.Load(resAppropriatePath, typeof(UIAtlas)) as UIAtlas;
                sprite.spriteName = "bat_ideal_01";
                sprite.MakePixelPerfect();

                sAnimation.namePrefix = "bat_ideal_";
                sAnimation.framesPerSecond = 20;
                sAnimation.loop = true;
            }
			
			break;
		case _TORLAVIK.Constant.EnemyAniTypes.ATTACK:

			// The tile grid stays hidden during the attack and is shown again at the end of
			// AttackPosAni; a dead bat skips the lunge.
			Messenger.Broadcast("HIDE_TILE_GRID");
            if (currHeath > 0f)
            {
                StartCoroutine(AttackPosAni());
            }
			break;
		case _TORLAVIK.Constant.EnemyAniTypes.DAMAGE:
            ShadowAlphaChange(1, 0);
            GetComponent<AudioSource>().PlayOneShot(batPainEffect);

            resAppropriatePath += "bat_damage";
            sprite.atlas = Resources.Load(resAppropriatePath, typeof(UIAtlas)) as UIAtlas;
            sprite.spriteName = "bat_damage_01";
            sprite.MakePixelPerfect();

            sAnimation.namePrefix = "bat_damage_";
            sAnimation.framesPerSecond = 24;
            sAnimation.loop = false;

           
            // Return to idle after one full play of the damage frames plus 0.1 seconds; for
            // example, 12 frames at 24 fps gives 0.5 + 0.1 = 0.6 seconds.
            float loopDelay = (float)sAnimation.frames / (float)sAnimation.framesPerSecond;
            Util.Log("  d " + loopDelay);
            loopDelay += .1f;
            Util.Log("  d " + loopDelay);
            StartCoroutine(PlayEnemyAni(loopDelay, _TORLAVIK.Constant.EnemyAniTypes.IDEAl));
			
			break;
        // Same as DAMAGE, except for the critical pain sound.
        case _TORLAVIK.Constant.EnemyAniTypes.POISON_DAMAGE:
            ShadowAlphaChange(1, 0);
            GetComponent<AudioSource>().PlayOneShot(batPainCriticalEffect);

            resAppropriatePath += "bat_damage";
            sprite.atlas = Resources.Load(resAppropriatePath, typeof(UIAtlas)) as UIAtlas;
            sprite.spriteName = "bat_damage_01";
            sprite.MakePixelPerfect();

            sAnimation.namePrefix = "bat_damage_";
            sAnimation.framesPerSecond = 24;
            sAnimation.loop = false;

           
            // loopDelay was declared in the DAMAGE section, and since switch sections share one
            // scope it is only reassigned here.
            loopDelay = (float)sAnimation.frames / (float)sAnimation.framesPerSecond;
            Util.Log("  d " + loopDelay);
            loopDelay += .1f;
            Util.Log("  d " + loopDelay);
            StartCoroutine(PlayEnemyAni(loopDelay, _TORLAVIK.Constant.EnemyAniTypes.IDEAl));
			
			break;
		// Final state: nothing is queued after it, so the dying frames play once at 8 fps and the
		// bat stays on the last one.
		case _TORLAVIK.Constant.EnemyAniTypes.DYING:
            if (go_PoisonDamage)
            {
                Destroy(go_PoisonDamage);
            }

            // Recentres the shadow on x, because Update stops following once health is zero.
            m_Shadow.transform.localPosition = new Vector3(0f, m_Shadow.transform.localPosition.y, m_Shadow.transform.localPosition.z);
            GetComponent<AudioSource>().PlayOneShot(batDeathEffect);

            resAppropriatePath += "bat_dying";
            sprite.atlas = Resources.Load(resAppropriatePath, typeof(UIAtlas)) as UIAtlas;
            sprite.spriteName = "bat_dying_01";
            sprite.MakePixelPerfect();

            sAnimation.namePrefix = "bat_dying_";
            sAnimation.framesPerSecond = 8;
            sAnimation.loop = false;

			break;
		}

	}
	
	

	/// <summary>
	/// Reconfigures the shadow's single TweenAlpha; idle fades it in (0 to 1) and damage fades it
	/// out (1 to 0) over 0.5 seconds.
	/// </summary>
	void ShadowAlphaChange(float from, float to){
		TweenAlpha alpha = m_Shadow.GetComponent<TweenAlpha>();
		alpha.ResetToBeginning();
		alpha.from = from;
		alpha.to = to;
		alpha.delay = 0f;
		alpha.duration = .5f;
		alpha.method = UITweener.Method.Linear;
		alpha.style = UITweener.Style.Once;
		alpha.Play();
	}
	/// <summary>
	/// Snaps x to 0 and drops y by 75 over 0.3 seconds after the given delay.
	/// </summary>
	void FallingDownPosAni(float delay){
		TweenPosition pos = gameObject.GetComponent<TweenPosition>();
		pos.ResetToBeginning();
		pos.from = new Vector3(0, transform.localPosition.y, transform.localPosition.z);
		pos.to = new Vector3(0, transform.localPosition.y - 75, transform.localPosition.z);
		pos.method = UITweener.Method.Linear;
		pos.style = UITweener.Style.Once;
		pos.delay = delay;
		pos.duration = .3f;
		pos.Play();
	}

	/// <summary>
	/// Plays the lunge as a chain of tweens on the one TweenPosition component, each waited out for
	/// exactly its duration so the next can reuse it. With curPos.x = 35, x runs 35 -&gt; -365 (up
	/// 70) -&gt; -515 -&gt; -715 (back down) -&gt; -565 -&gt; -715 -&gt; -35 over 2.1 seconds in
	/// total.
	/// </summary>
	IEnumerator AttackPosAni(){

        // y and z are read once here, so the whole path is relative to the height the bat had when
        // the attack began.
        Vector3 curPos = new Vector3( 35, transform.localPosition.y, transform.localPosition.z);

		TweenPosition pos = gameObject.GetComponent<TweenPosition>();
		pos.ResetToBeginning();
		pos.from = transform.localPosition;
		pos.to = curPos;
		pos.method = UITweener.Method.Linear;
		pos.style = UITweener.Style.Once;
		pos.delay = 0f;
		pos.duration = .5f;
		pos.Play();
		yield return new WaitForSeconds (.5f);
		
		pos.ResetToBeginning();
		pos.from = curPos;
		pos.to = new Vector3(curPos.x -400, curPos.y +70, curPos.z);
		pos.method = UITweener.Method.Linear;
		pos.style = UITweener.Style.Once;
		pos.delay = 0f;
		pos.duration = .3f;
		pos.Play();
		yield return new WaitForSeconds (.3f);

		pos.ResetToBeginning();
		pos.from = new Vector3(curPos.x -400, curPos.y +70, curPos.z);
		pos.to = new Vector3(curPos.x -550, curPos.y+70, curPos.z);
		pos.method = UITweener.Method.Linear;
		pos.style = UITweener.Style.Once;
		pos.delay = 0f;
		pos.duration = .1f;
		pos.Play();
		yield return new WaitForSeconds (.1f);
		
		pos.ResetToBeginning();
		pos.from = new Vector3(curPos.x -550, curPos.y + 70, curPos.z);
		pos.to = new Vector3(curPos.x -750, curPos.y, curPos.z);
		pos.method = UITweener.Method.Linear;
		pos.style = UITweener.Style.Once;
		pos.delay = 0f;
		pos.duration = .2f;
		pos.Play();
		yield return new WaitForSeconds (.2f);
		
		pos = gameObject.GetComponent<TweenPosition>();
		pos.ResetToBeginning();
		pos.from = new Vector3(curPos.x-750, curPos.y, curPos.z);
		pos.to = new Vector3(curPos.x -600, curPos.y, curPos.z);
		pos.method = UITweener.Method.EaseInOut;
		pos.style = UITweener.Style.Once;
		pos.delay = 0f;
		pos.duration = .3f;
		pos.Play();
		yield return new WaitForSeconds (.3f);

		pos = gameObject.GetComponent<TweenPosition>();
		pos.ResetToBeginning();
		pos.from = new Vector3(curPos.x -600, curPos.y, curPos.z);
		pos.to = new Vector3(curPos.x-750, curPos.y, curPos.z);
		pos.method = UITweener.Method.EaseInOut;
		pos.style = UITweener.Style.Once;
		pos.delay = 0f;
		pos.duration = .2f;
		pos.Play();
		yield return new WaitForSeconds (.2f);

        // Final rest point, chosen to match the left end of the idle sway in MoveLeftRightPosAni.
        curPos = new Vector3(-35, transform.localPosition.y, transform.localPosition.z);

		pos = gameObject.GetComponent<TweenPosition>();
		pos.ResetToBeginning();
		// Starts where the previous step ended; its target is still held in to.
		pos.from = pos.to;
		pos.to = curPos;
		pos.method = UITweener.Method.EaseInOut;
		pos.style = UITweener.Style.Once;
		pos.delay = 0f;
		pos.duration = .5f;
		pos.Play();
		yield return new WaitForSeconds (.5f);

		Messenger.Broadcast("SHOW_TILE_GRID");

		// Resumes the idle sway from -35, where the lunge ends.
		StartCoroutine(MoveLeftRightPosAni(0f, curPos)); 
	}

    /// <summary>
    /// Sways endlessly between x -35 and 35 at y 0, taking 1.8 seconds each way, until another
    /// position tween replaces it.
    /// </summary>
    IEnumerator MoveLeftRightPosAni(float delay, Vector3 curPos)
    {
        yield return new WaitForSeconds(delay); 


        TweenPosition pos = gameObject.GetComponent<TweenPosition>();
        pos.ResetToBeginning();
        pos.from = new Vector3(-35, 0, curPos.z);
        pos.to = new Vector3(35, 0, curPos.z);
        pos.method = UITweener.Method.EaseInOut;
        pos.style = UITweener.Style.PingPong;
        pos.delay = 0f;
        pos.duration = 1.8f; 
        pos.Play();
    }

	#region audio
	/// <summary>
	/// Each clip getter returns null when sound effects are off; the int Random.Range excludes its
	/// maximum, so this picks variant 1 or 2.
	/// </summary>
	AudioClip batDeathEffect
	{
		get
		{		
			if(GameManager.Instance.m_bSoundFXOn == false)
			{
				return null;
			}

			return Resources.Load<AudioClip> ("sound/npc_vo/bat_death_" + Random.Range (1, 3));
		}
	}

	AudioClip batPainCriticalEffect
	{
		get
		{		
			if(GameManager.Instance.m_bSoundFXOn == false)
			{
				return null;
			}

			return Resources.Load<AudioClip> ("sound/npc_vo/bat_pain_critical_" + Random.Range (1, 3));
		}
	}

	AudioClip batPainEffect
	{
		get
		{		
			if(GameManager.Instance.m_bSoundFXOn == false)
			{
				return null;
			}

			// Range (1, 4) picks pain variant 1, 2 or 3.
			return Resources.Load<AudioClip> ("sound/npc_vo/bat_pain_" + Random.Range (1, 4));
		}
	}

	AudioClip batBitesEffect
	{
		get
		{		
			if(GameManager.Instance.m_bSoundFXOn == false)
			{
				return null;
			}

			return Resources.Load<AudioClip> ("sound/spells_npc/bat_bites");
		}
	}
	#endregion


	/// <summary>
	/// Handles a poison attack of fValue damage. Health drops and is clamped at once, with no dead
	/// check first. The rest follows a timeline: poison effect at 0s, damage animation at 1s, fumes
	/// at 1.1s, label at 1.2s, bars at 1.7s, poison mark at 2.1s, grid shown at 2.7s.
	/// </summary>
	void PoisonAttackHealthDecBy(float fValue) {

		isPoisonActiveted = true;
		// Gives two charges; a repeat poison resets the count to 2 rather than adding to it.
		iPoisonDamageChance = 2;
		// Hidden here and shown again by CallPoisonFumesParticalAni once the fumes appear.
		m_PoisonMark.SetActive(false);

		Messenger.Broadcast("HIDE_TILE_GRID");

        StartCoroutine(PlayEnemyAni(1f, _TORLAVIK.Constant.EnemyAniTypes.POISON_DAMAGE));  

		Util.Log(" [ HERO ] PoisonAttackHealthDecBy : " + fValue);

        currHeath -= fValue;
        if (currHeath < 0f)
            currHeath = 0f;

        StartCoroutine(CallDamage(1.7f));
        StartCoroutine(CallShowTiles(2.7f));

        StartCoroutine(AddLabale(1.2f, fValue*-1));
        StartCoroutine(CallPoisonFumesParticalAni(1.1f));
        
        StartCoroutine(CallPoisonDamageParticalAni(0f));
    }

    IEnumerator CallShowTiles(float delay)
    {
        yield return new WaitForSeconds (delay);
        // No grid while dead, since CallDamage has already broadcast GAME_OVER by this time.
        if (currHeath > 0f)
        {
            Messenger.Broadcast("SHOW_TILE_GRID");
        }
    }
    
	/// <summary>
	/// digit is shown as given, so callers pass damage negated, as in -200.
	/// </summary>
	IEnumerator AddLabale(float delay, float digit) {
		yield return new WaitForSeconds (delay);
		
		GameObject instance = NGUITools.AddChild(gameObject.transform.parent.gameObject, m_LabelPrefab);
		instance.transform.localScale = new Vector3 (1f, 1f, 1f);
		// Random spawn offset above the bat: int ranges give x in -15..14 and y in 90..119.
		Vector3 pos = new Vector3(Random.Range(-15, 15), Random.Range(90, 120), 
		                          -10);
		instance.GetComponentInChildren<LabelAniScript>().InitLable(digit, pos);

	}

	/// <summary>
	/// Shows the green bar effect after the first delay and hides it after the second;
	/// SetBgHealthPoint uses 0 and 1 second.
	/// </summary>
	IEnumerator CallMeterFX(float delayVisiable, float delayInVisiable){
		yield return new WaitForSeconds (delayVisiable);
		
		fx_bar_Green.SetActive(true);
		
		yield return new WaitForSeconds (delayInVisiable);
		fx_bar_Green.SetActive(false);
	}
    
	//fx_Poison_FumesPrefab
	IEnumerator CallPoisonFumesParticalAni(float delay)
	{
		yield return new WaitForSeconds (delay); 
		
		GameObject instance = (GameObject)Instantiate(fx_Poison_FumesPrefab);
		instance.AddComponent<FX_AutoDestruct>().DestroyWaitTime = _TORLAVIK.Constant.PoisonFumesExplosionDestroyWaitTime;
		
		instance.transform.parent = transform;
		instance.transform.localPosition = new Vector3(0f, 0f, -200f);



		// The poison mark appears one second after the fumes, showing the charges left at that
		// moment.
		yield return new WaitForSeconds (1f);
		m_PoisonMark.SetActive(true);
		m_lbl_PoisonDamageChance.text = ""+iPoisonDamageChance;
		PoisonMarkAni();
	}

	IEnumerator CallPoisonDamageParticalAni(float delay)
	{
		yield return new WaitForSeconds (delay); 
		
		// Each poison call replaces this reference, so the earlier instance is destroyed first.
		if (go_PoisonDamage) {
			Destroy(go_PoisonDamage);
		}
		go_PoisonDamage = (GameObject)Instantiate(fx_Poison_DamagePrefab);

		go_PoisonDamage.transform.parent = transform;
		go_PoisonDamage.transform.localPosition = new Vector3(0f, -110f, -200f);


	}

	/// <summary>
	/// Bobs the poison mark between y -10 and 10 and pulses its alpha between 0.7 and 1, each
	/// ping-ponging over 3 seconds.
	/// </summary>
	void PoisonMarkAni(){

		TweenPosition pos_1 = m_PoisonMark.GetComponent<TweenPosition>();
		pos_1.ResetToBeginning();
		
		pos_1.from = new Vector3(0, -10, m_PoisonMark.transform.localPosition.z);
		pos_1.to = new Vector3(0, 10, m_PoisonMark.transform.localPosition.z);
		pos_1.method = UITweener.Method.Linear;
		pos_1.style = UITweener.Style.PingPong;
		pos_1.delay = 0f;
		pos_1.duration = 3f;
		
		pos_1.Play();




		TweenAlpha alpha = m_PoisonMark.GetComponent<TweenAlpha>();
		alpha.ResetToBeginning();
		alpha.from = .7f;
		alpha.to = 1f;
		alpha.method = UITweener.Method.Linear;
		alpha.style = UITweener.Style.PingPong;
		alpha.delay = 0f;
		alpha.duration = 3f;
		alpha.Play();
	}



	void ReStart(){



		// Registers the same three handlers as Start again after Messenger.Cleanup.
		Messenger.Cleanup();
		Messenger.AddListener<float>("POISON_ATTACK_BUTTON_TAPPED", PoisonAttackHealthDecBy);
		
		Messenger.AddListener("RESTART_GAME", ReStart);
		Messenger.AddListener("GAF_NEXT_BUTTON_TAPPED", GAF_nextButtonTapped);

        StartCoroutine(PlayEnemyAni(0f, _TORLAVIK.Constant.EnemyAniTypes.IDEAl));  

		currHeath = MAX_HEALTH;
		if (currHeath <= 0)
		{
			healthPoint = 0;
			currHeath = 0;
		}
		else
		{
			healthPoint = currHeath / MAX_HEALTH; 
		}
		
		NpcHealth.text = ""+ (int)currHeath;

		// Clears the poison state so that later Damage calls use no charges.
		isPoisonActiveted = false;
		iPoisonDamageChance = 0;
		if (m_PoisonMark) {
			m_PoisonMark.SetActive(false);
		}
		if (go_PoisonDamage) {
			Destroy(go_PoisonDamage);
		}

		// Zero-length tweens snap both bars straight to full instead of animating.
		TweenParms parms = new TweenParms().Prop("sliderValue", 1).Ease(EaseType.EaseOutQuart); 		
		HOTween.To(hpBar, 0f, parms);
		
		 parms = new TweenParms().Prop("sliderValue", 1).Ease(EaseType.EaseOutQuart); 		
		HOTween.To(hpBgBar, 0f, parms);


	}

	/// <summary>
	/// Destroys the poison mark object itself, where ReStart only deactivates it.
	/// </summary>
	void GAF_nextButtonTapped() {

		if (m_PoisonMark) {
			Destroy(m_PoisonMark);
		}
		if (go_PoisonDamage) {
			Destroy(go_PoisonDamage);	
		}
	}

}
