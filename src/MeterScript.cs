/*
 * Drives a power meter whose charge (MeterProForSelectedPower) and type (meterPoerType) live in
 * the shared Settings singleton, at 250 units per bar. Start hooks up the switch and fire buttons
 * and spawns green and blue bar effects under the thumb. InitMeterObj then sets sprites and stage
 * locks, and updateMeter shows the fill within the current bar. CallMeterInc adds charge up to a
 * cap, FireButtonTapped drains whole bars and broadcasts a heal or poison amount, and
 * SwitchButtonTapped toggles the type and refills the meter. isTouchEnable blocks repeated taps
 * until TouchEnable re-arms it one second later.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using _TORLAVIK;

public class MeterScript : MonoBehaviour
{
	/// <summary>
	/// Index i stands for stage i+1: UpdateStageStatus lights it once charge reaches (i+1)*250, and
	/// InitMeterObj locks every index at or beyond numberOfStageOpen.
	/// </summary>
	public GameObject[] arrStage;	//arrangement from the container to the left
	public GameObject m_fx_Bar_Green_Prefabs;
	public GameObject m_fx_Bar_Blue_Prefabs;
	public GameObject m_Thumb;
	private GameObject fx_bar_Green;
	private GameObject fx_bar_Blue;
	
	/// <summary>
	/// CallMeterInc divides the bar size by this, so with 1.0 each call adds a whole 250-unit bar.
	/// </summary>
	static float MAX_SLOT = 1.0f;
	static float MAX_POWER_PER_METER_BAR = 250.0f;
	/// <summary>
	/// Charge cap set in Start as 250 × numberOfStageOpen, which gives 250 with one open stage.
	/// </summary>
	private float maxPowerConsumed;
	
	public UISlider meterBar;
	public GameObject m_SwitchButton;
	public GameObject m_FireButton;
	public UILabel m_lbl_PowerName;
	
	/// <summary>
	/// Starts false, so taps are ignored until the coroutine started in Start sets it after one
	/// second.
	/// </summary>
	private bool isTouchEnable = false;
	private float numberOfStageOpen = 1f;
	
	/// <summary>
	/// InitMeterObj indexes this array and arrPowerColor by the power type value minus one. Only
	/// the last two entries carry a name and a non-black colour.
	/// </summary>
	private string[] arrPowerName = {string.Empty, string.Empty, string.Empty, "POISON", "HEAL"};
	private Color[] arrPowerColor = { 
		new Color(0.0f, 0.0f, 0.0f),
		new Color(0.0f, 0.0f, 0.0f),
		new Color(0.0f, 0.0f, 0.0f),
		new Color(0.0f, 1.0f, 0.2196078f), 
		new Color(0.2078431f, 0.3098039f, 1.0f)};
	System.Collections.IEnumerator TouchEnable(float delay, bool value)
	{
		yield return new WaitForSeconds (delay);
		isTouchEnable = value;
	}
	
	void Start () {
		// Must be set before updateMeter, CallMeterInc or ResetMeret compare against it.
		maxPowerConsumed = MAX_POWER_PER_METER_BAR * numberOfStageOpen;

		UIEventListener.Get(m_SwitchButton).onClick += this.SwitchButtonTapped;
		UIEventListener.Get(m_FireButton).onClick += this.FireButtonTapped;
		
	   	// Both effects are parented to the thumb, turned 90° about Y, moved to z -3 and hidden
	   	// until CallMeterFX shows one.
	   	fx_bar_Green = NGUITools.AddChild(m_Thumb, m_fx_Bar_Green_Prefabs);
		fx_bar_Green.name = "bar_Green";
		fx_bar_Green.transform.localScale = new Vector3(1,1,1);
		fx_bar_Green.transform.localEulerAngles = new Vector3(0,90,0);
		fx_bar_Green.transform.localPosition = new Vector3(0f, 0f, -3f);
		fx_bar_Green.SetActive(false);
		
		fx_bar_Blue = NGUITools.AddChild(m_Thumb, m_fx_Bar_Blue_Prefabs);
		fx_bar_Blue.name = "bar_Blue";
		fx_bar_Blue.transform.localScale = new Vector3(1,1,1);
		fx_bar_Blue.transform.localEulerAngles = new Vector3(0,90,0);
		fx_bar_Blue.transform.localPosition = new Vector3(0f, 0f, -3f);
		fx_bar_Blue.SetActive(false);
		
		InitMeterObj();
		updateMeter();
		StartCoroutine (TouchEnable (1.0f, true));
	}
	
	public void CallMeterInc()
	{
		// Charges only while below the cap. With one open stage, a meter at 250 ignores further
		// calls.
		if(_TORLAVIK.Settings.get().MeterProForSelectedPower < maxPowerConsumed)
		{
			float animPower = 0.0f;
			
			_TORLAVIK.Settings.get().MeterProForSelectedPower += MAX_POWER_PER_METER_BAR / MAX_SLOT;
			// A charge exactly on a bar boundary shows a full slider instead of the remainder of
			// 0. For example, 250 gives 1.
			if(_TORLAVIK.Settings.get().MeterProForSelectedPower % MAX_POWER_PER_METER_BAR == 0)
			{
				animPower = 1f;
				SetMeterPoint(animPower);
			}
			else
			{
				// Otherwise the fill is the fraction within the current bar: 375 gives slotCount
				// 1, threshold 250, animPower (375-250)/250 = 0.5.
				int slotCount = (int)(_TORLAVIK.Settings.get().MeterProForSelectedPower / MAX_POWER_PER_METER_BAR);
				float thresholdValueConverted = slotCount * MAX_POWER_PER_METER_BAR;
				animPower = (_TORLAVIK.Settings.get().MeterProForSelectedPower - thresholdValueConverted) * (1f/MAX_POWER_PER_METER_BAR);
				
				SetMeterPoint(animPower);
			}

			// The fire button's parent grows 0.15 per full bar above a 0.4 base: 250 gives 0.55
			// and 500 gives 0.7.
			m_FireButton.transform.parent.transform.localScale = new Vector3(
				0.4f + ((int)_TORLAVIK.Settings.get().MeterProForSelectedPower / (int)MAX_POWER_PER_METER_BAR)*0.15f, 
				0.4f + (int)(_TORLAVIK.Settings.get().MeterProForSelectedPower / MAX_POWER_PER_METER_BAR)*0.15f,                                                                                                        1);
			
			Util.Log(" _TORLAVIK.Settings.get().MeterProForSelectedPower : " + _TORLAVIK.Settings.get().MeterProForSelectedPower);
			
			// Rays are hidden first. UpdateStageStatus turns them back on if any stage is reached.
			Transform rays = m_FireButton.transform.parent.FindChild("rays");
			rays.gameObject.SetActive(false);
			
			for(int i=0; i<arrStage.Length; i++)
			{
				
				GameObject go = arrStage[i];
				UpdateStageStatus(go, i);
			}
			
		}
	}
	
	//calls when init
	void updateMeter()
	{
			
		float animPower = 0.0f;
		
		//---METER INITIAL ANIMATION
		meterBar.gameObject.GetComponent<UISlider>().sliderValue = animPower;
		
		// The > 0 test keeps an empty meter at 0 rather than full, since 0 % 250 is also 0.
		if(_TORLAVIK.Settings.get().MeterProForSelectedPower > 0 && _TORLAVIK.Settings.get().MeterProForSelectedPower % MAX_POWER_PER_METER_BAR == 0)
		{
			animPower = 1f;
			SetMeterPoint(animPower);
		}
		else
		{
			int slotCount = (int)(_TORLAVIK.Settings.get ().MeterProForSelectedPower / MAX_POWER_PER_METER_BAR);
			float thresholdValueConverted = slotCount * MAX_POWER_PER_METER_BAR;
			animPower = (_TORLAVIK.Settings.get ().MeterProForSelectedPower - thresholdValueConverted) * (1f / MAX_POWER_PER_METER_BAR);

			SetMeterPoint (animPower);
		}
		
		m_FireButton.transform.parent.transform.localScale = new Vector3(
				0.4f + ((int)_TORLAVIK.Settings.get().MeterProForSelectedPower / (int)MAX_POWER_PER_METER_BAR)*0.15f, 
				0.4f + (int)(_TORLAVIK.Settings.get().MeterProForSelectedPower / MAX_POWER_PER_METER_BAR)*0.15f,                                                                                                        1);
		
		Util.Log(" _TORLAVIK.Settings.get().MeterProForSelectedPower : " + _TORLAVIK.Settings.get().MeterProForSelectedPower);
	}
	
	private void SetMeterPoint(float point)
	{
		// Clamps to the slider's 0 to 1 range.
		if(point < 0f) {point = 0f;}
		if(point > 1f) {point = 1f;}
		
		// Tweens the slider to point over 0.8 s, and the bar effect plays for the same 0.8 s when
		// there is any charge.
		TweenParms parms = new TweenParms().Prop ("sliderValue", point).Ease(EaseType.Linear);
		HOTween.To(meterBar, 0.8f, parms);
		
		//when meter bar is not empty
		if(_TORLAVIK.Settings.get().MeterProForSelectedPower > 0)
			StartCoroutine(CallMeterFX(0.8f));
		// Runs in every case, 1 s later, just after the fill tween ends.
		StartCoroutine(ResetMeret(1f));
	}
	
	IEnumerator ResetMeret(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		// Empties the slider again only when charge sits exactly on a bar boundary and is still
		// under the cap. At the cap, as with 250 of 250, the full bar stays.
		bool isIncMeterBar = _TORLAVIK.Settings.get().MeterProForSelectedPower < maxPowerConsumed && _TORLAVIK.Settings.get().MeterProForSelectedPower%MAX_POWER_PER_METER_BAR == 0  ? true : false;
		
		if(isIncMeterBar)
		{
			TweenParms parms = new TweenParms().Prop ("sliderValue", 0f).Ease(EaseType.Linear);
			HOTween.To(meterBar, 0.8f, parms);
			
			//when meter bar is not empty
			if(_TORLAVIK.Settings.get().MeterProForSelectedPower > 0)
				StartCoroutine(CallMeterFX(0.8f));
		}
	}
	
	private void UpdateStageStatus(GameObject go, int i)
	{
		Transform stageBase = go.transform.FindChild("base");
		Transform stageBaseGlow = go.transform.FindChild("glow");
		Transform rays = m_FireButton.transform.parent.FindChild("rays");
		
		// Stage i lights when charge covers i+1 whole bars. For example, 500 lights indices 0 and
		// 1.
		if(_TORLAVIK.Settings.get ().MeterProForSelectedPower / MAX_POWER_PER_METER_BAR >= i+1)
		{
					
			// Sprite names combine the stage number with the current power type, so the art
			// changes with the type.
			string spriteName = "stage_"+(i+1)+"/base_"+_TORLAVIK.Settings.get().meterPoerType;
			stageBase.gameObject.GetComponent<UISprite>().spriteName = spriteName;
			stageBase.gameObject.SetActive(true);
			
			spriteName = "stage_"+(i+1)+"/glow1_"+_TORLAVIK.Settings.get().meterPoerType;
			stageBaseGlow.gameObject.GetComponent<UISprite>().spriteName = spriteName;
			stageBaseGlow.gameObject.SetActive(true);

			// Disabling, resetting and re-enabling restarts the glow pulse on each call. It
			// ping-pongs between 0.1 and 0.7 every 0.5 s.
			TweenAlpha tweenAlpha_base = stageBaseGlow.GetComponent<TweenAlpha>();
			tweenAlpha_base.enabled = false;
			tweenAlpha_base.ResetToBeginning();
			tweenAlpha_base.delay = 0f;
			tweenAlpha_base.from = 0.1f;
			tweenAlpha_base.to = 0.7f;
			tweenAlpha_base.method = UITweener.Method.Linear;
			tweenAlpha_base.style = UITweener.Style.PingPong;
			tweenAlpha_base.duration = 0.5f;
			tweenAlpha_base.Play(true);
			tweenAlpha_base.enabled = true;
			
			spriteName = "rays/rays_"+_TORLAVIK.Settings.get().meterPoerType;
			rays.gameObject.GetComponent<UISprite>().spriteName = spriteName;
			rays.gameObject.SetActive(true);
		}
		else
		{
			stageBase.gameObject.SetActive(false);
			stageBaseGlow.gameObject.SetActive(false);
			
		}
	}
	
	private void InitMeterObj() 
	{
		Transform meterBarForeground = meterBar.transform.FindChild("Foreground");
		meterBarForeground.gameObject.GetComponent<UISprite>().spriteName = "meter_fill_" + _TORLAVIK.Settings.get().meterPoerType;
		
		UISprite btn = m_FireButton.GetComponentInChildren<UISprite>();
		btn.spriteName = "icon_" + _TORLAVIK.Settings.get().meterPoerType;
		
		// The type's value minus one indexes both arrays, so only values 1 to 5 fit.
		m_lbl_PowerName.text = arrPowerName[(int)_TORLAVIK.Settings.get().meterPoerType-1];
		m_lbl_PowerName.color = arrPowerColor[(int)_TORLAVIK.Settings.get().meterPoerType-1];

		Transform rays = m_FireButton.transform.parent.FindChild("rays");
		rays.gameObject.SetActive(false);
		
		for(int i=0; i<arrStage.Length; i++)
		{
			GameObject go = arrStage[i];
			
			Transform lockTransform = go.transform.FindChild("lock");
			
			// Indices below numberOfStageOpen are unlocked, which is only index 0 when one stage
			// is open.
			if(i < numberOfStageOpen)
			{
				lockTransform.gameObject.SetActive(false);
			}
			else
			{
				lockTransform.gameObject.SetActive(true);
			}
			
			UpdateStageStatus(go, i);
		}
		
	}
	
	private void SwitchButtonTapped(GameObject go)
	{
		if(!isTouchEnable)
		 	return;
		
		isTouchEnable = false;
		
		// Any type other than water switches to water.
		if(_TORLAVIK.Settings.get().meterPoerType == Constant.PowerTypes.water)
			_TORLAVIK.Settings.get().meterPoerType = Constant.PowerTypes.plant;
		else
			_TORLAVIK.Settings.get().meterPoerType = Constant.PowerTypes.water;
		
		// Switching refills the meter to the cap.
		_TORLAVIK.Settings.get().MeterProForSelectedPower = MAX_POWER_PER_METER_BAR * numberOfStageOpen;
		
		InitMeterObj();
		
		updateMeter();
		
		StartCoroutine (TouchEnable (1.0f, true));
	}
	
	private void FireButtonTapped(GameObject go)
	{
		// Needs at least one full bar. This check comes before the touch check, so a partial meter
		// never clears isTouchEnable.
		if(_TORLAVIK.Settings.get().MeterProForSelectedPower < MAX_POWER_PER_METER_BAR)
			return ;
		
		if(!isTouchEnable)
		 	return;
		
		isTouchEnable = false;

		TweenParms parms = new TweenParms().Prop ("sliderValue", 0f).Ease(EaseType.Linear);
		HOTween.To(meterBar, 0.8f, parms);

		StartCoroutine(CallMeterFX(1.0f));
		
		//- CALL EVENTS
		float n = 0;
		// Drains whole bars and keeps the remainder: 600 becomes 100 with n = 2.
		while(_TORLAVIK.Settings.get().MeterProForSelectedPower >= MAX_POWER_PER_METER_BAR)
		{
			_TORLAVIK.Settings.get().MeterProForSelectedPower -= MAX_POWER_PER_METER_BAR;
			n++;
		}
		
		
		if(_TORLAVIK.Settings.get().meterPoerType == Constant.PowerTypes.water)
		{
						
			GetComponent<AudioSource>().PlayOneShot(PressHealIconEffect);
			
			// Heal sends 250 per drained bar, while poison below sends 25 per bar. Two bars give
			// 500 and 50.
			Messenger.Broadcast<float>("HEALTH_INC_BUTTON_TAPPED", n * MAX_POWER_PER_METER_BAR);
		}
		else if(_TORLAVIK.Settings.get().meterPoerType == Constant.PowerTypes.plant)
		{
			
			GetComponent<AudioSource>().PlayOneShot(PressHealIconEffect);
			
			Messenger.Broadcast<float>("POISON_ATTACK_BUTTON_TAPPED", n * 25f);
				
		}

		// Delayed 0.5 s so sprites and the leftover fill are redrawn while the 0.8 s empty tween
		// is under way. updateMeter first snaps the slider to 0.
		Invoke("InitMeterObj", 0.5f);
		Invoke("updateMeter", 0.5f);

		StartCoroutine (TouchEnable (1.0f, true));
	}
	
	/// <summary>
	/// Shows blue for water or green for plant, then hides both after delay. Other types show
	/// neither.
	/// </summary>
	IEnumerator CallMeterFX(float delay)
	{
		if(_TORLAVIK.Settings.get().meterPoerType == Constant.PowerTypes.water)
		{
			fx_bar_Blue.SetActive(true);
			fx_bar_Green.SetActive(false);
		}
		else if(_TORLAVIK.Settings.get().meterPoerType == Constant.PowerTypes.plant)
		{
			fx_bar_Blue.SetActive(false);
			fx_bar_Green.SetActive(true);
		}
		
		yield return new WaitForSeconds(delay);
		
		fx_bar_Blue.SetActive(false);
		fx_bar_Green.SetActive(false);
	}
	
	//***************************
	// * Get
	//***************************
	private AudioClip PressHealIconEffect {
		get {
			// Gives no clip when sound effects are off. Otherwise it loads the clip from Resources
			// on every access.
			if (!GameManager.Instance.m_bSoundFXOn) return null;
			return (AudioClip) Resources.Load(string.Format ("sound/ui/press_heal_icon"), typeof(AudioClip));
		}
	}
	
}
