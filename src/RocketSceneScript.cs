/*
 * Plays a timed scene with no per-frame logic: Invoke delays and Go tween callbacks chain every
 * step. The camera zooms in at 1 s and out at 3 s as the samurai appears. At 4 s a rocket flies to
 * (-14, 125) in 0.5 s; on arrival a blast shows, the ninja slows to a run, and two speech lines
 * follow. The samurai then runs off screen, and the installer scene loads when that tween
 * completes.
 */
using UnityEngine;

public class RocketSceneScript : MonoBehaviour 
{

	public GameObject Ninja;
	public GameObject Samurai;
	public GameObject Rocket;
	public GameObject SpeechBubble;
	public GameObject Blast;
	public tk2dTextMesh SpeechText;
	
	private SkeletonAnimation NinjaAnimation;
	private SkeletonAnimation SamuraAnimation;
	
	

	void Start () 
	{

		NinjaAnimation = Ninja.GetComponent<SkeletonAnimation>();
		NinjaAnimation.skeleton.r = 0;
		NinjaAnimation.skeleton.g = 0;
		NinjaAnimation.skeleton.b = 0;

		SamuraAnimation = Samurai.GetComponent<SkeletonAnimation>();

		Rocket.SetActive(false);

		// Starts 200 units to the right of the samurai and stays hidden until MoveRocket.
		Rocket.transform.position = new Vector3(Samurai.transform.position.x + 200,
		                                        Rocket.transform.position.y,
		                                        Rocket.transform.position.z);

		Blast.SetActive(false);
		
		Samurai.SetActive(false);
		
		SpeechBubble.SetActive(false);

		Invoke("ShowZoom1",1.0f);
	}	


	public void ShowZoom1()
	{
		CameraZoom.instance.Zoomfactor = 3.0f;
		CameraZoom.instance.CameraPosition = new Vector3(-53,-53,-10);
		
		Invoke("ShowZoom2",2.0f);
	}
	
	public void ShowZoom2()
	{
		CameraZoom.instance.Zoomfactor = 1.0f;
		
		CameraZoom.instance.CameraPosition = new Vector3(-722,-106,-10);
		
		SamuraAnimation.skeleton.r = 0;
		SamuraAnimation.skeleton.g = 0;
		SamuraAnimation.skeleton.b = 0;

		Samurai.SetActive(true);
		
		Invoke("MoveRocket", 1.0f);
	}
	
	public void MoveRocket()
	{
		Rocket.SetActive(true);

		GoTweenConfig goTweenConfig = new GoTweenConfig()
			.position(new Vector3(-14,125,Rocket.transform.position.z));	
		
		// On arrival, ShowBlast continues the chain.
		goTweenConfig.onComplete(ShowBlast);

		GoTween goTween = Go.to(Rocket.transform,0.5f,goTweenConfig);

		goTween.autoRemoveOnComplete = true;

	}
	
	public void ShowBlast(AbstractGoTween tween)
	{

		Rocket.SetActive(false);
		
		Blast.SetActive(true);

		NinjaAnimation.state.SetAnimation(0, "SlowRun", true);
		// Plays the slow run at 0.8 speed.
		NinjaAnimation.timeScale =0.8f;

		// One bubble serves both speakers, so its x and text are rewritten before each showing.
		SpeechBubble.transform.position = new Vector3(Samurai.transform.position.x + 50,SpeechBubble.transform.position.y,SpeechBubble.transform.position.z);
		SpeechText.text = "GOT YOU !";

		ShowSpeechBubble();
		
		// The first bubble hides at 0.8 s, before the ninja's line appears at 1.0 s.
		Invoke("ShowNinjaMessage", 1.0f);
	}

	public void ShowNinjaMessage()
	{
		SpeechBubble.transform.position = new Vector3(Ninja.transform.position.x + 50,SpeechBubble.transform.position.y,SpeechBubble.transform.position.z);
		SpeechText.text = "  GRR...";
		
		ShowSpeechBubble();
		
		Invoke("ShowSamuraiRunning", 0.5f);
	}
	
	void HideSpeechBubble()
	{
		SpeechBubble.SetActive(false);
	}
	
	void ShowSpeechBubble()
	{
		SpeechBubble.SetActive(true);
		
		Invoke("HideSpeechBubble",0.8f);
	}
	
	void ShowSamuraiRunning()
	{
		
		float screenwidth = tk2dCamera.Instance.ScreenExtents.width;

		GoTweenConfig goTweenConfig = new GoTweenConfig()
			.position(new Vector3(screenwidth * 1.2f,Samurai.transform.position.y,Samurai.transform.position.z));	

		goTweenConfig.onComplete(ShowInstallScreen);

		GoTween goTween = new GoTween(Samurai.transform,2.0f,goTweenConfig);

		goTween.autoRemoveOnComplete = true;
		
		Go.addTween(goTween);
		
	}


	/// <summary>
	/// Takes the tween argument only to fit onComplete's callback type.
	/// </summary>
	void ShowInstallScreen(AbstractGoTween tween)
	{
		Application.LoadLevelAsync("InstallerScene");
	}

}
