/*
 * Runs a timed scene in which a portal swallows the ninja, after which the samurai runs off and
 * the installer scene loads. Invoke delays set the order: zoom in at 1 s, zoom out with the
 * samurai shown at 3 s, and at 3.8 s the ninja and the portal move in. At 4.2 s SuckInNinja
 * shrinks the ninja away, and at 5.0 s the ninja is hidden. From 5.5 s the samurai runs for 4 s,
 * with a speech bubble showing from 5.7 s to 6.5 s.
 */
using UnityEngine;

public class SilhouetteSceneScript : MonoBehaviour {

	public GameObject Ninja;
	public GameObject Samurai;
	public GameObject Portal;
	public GameObject SpeechBubble;

	private SkeletonAnimation NinjaAnimation;
	private SkeletonAnimation SamuraAnimation;
	private GoTween ninjaMoveTween;

	void Start () 
	{
		Portal.SetActive(false);

		NinjaAnimation = Ninja.GetComponent<SkeletonAnimation>();
		NinjaAnimation.skeleton.r = 0;
		NinjaAnimation.skeleton.g = 0;
		NinjaAnimation.skeleton.b = 0;

		SamuraAnimation = Samurai.GetComponent<SkeletonAnimation>();
		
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
		
		CameraZoom.instance.CameraPosition = new Vector3(-106,-106,-10);
		
		SamuraAnimation.skeleton.r = 0;
		SamuraAnimation.skeleton.g = 0;
		SamuraAnimation.skeleton.b = 0;
		
		Samurai.SetActive(true);
		
		Invoke("MoveNinja", 0.8f);
	}
	
	
	public void MoveNinja()
	{
        // The ninja and portal tweens run side by side: the ninja reaches (600, 53) in 0.4 s, and
        // the portal reaches x 400 in 0.5 s.
        GoTweenConfig ninjaTweenConfig = new GoTweenConfig()
            .position(new Vector3(600, 53, Ninja.transform.position.z));

        GoTween ninjaTween = new GoTween(Ninja.transform, 0.4f, ninjaTweenConfig);

        ninjaTween.autoRemoveOnComplete = true;

        Go.addTween(ninjaTween);

		Portal.SetActive(true);
		
		GoTweenConfig goTweenConfig = new GoTweenConfig()
			.position(new Vector3(400, Portal.transform.position.y, Portal.transform.position.z));	

		goTweenConfig.onComplete(RemovePortal);

		GoTween goTween = new GoTween(Portal.transform,0.5f,goTweenConfig);

		goTween.autoRemoveOnComplete = true;

        Go.addTween(goTween);

        // The delay matches the ninja tween's 0.4 s, so the suck-in starts as the ninja arrives.
        Invoke("SuckInNinja", 0.4f);




	}

	void HideNinja()
	{
		Ninja.SetActive(false);
	// The samurai's run starts 0.5 s after the ninja is hidden.
	Invoke ("ShowSamuraiRunning", 0.5f);
	}

	public void RemovePortal(AbstractGoTween tween)
	{
		// The portal stays for 0.3 s after it stops, and then HidePortal hides it.
		Invoke("HidePortal", 0.3f);
	}

	public void HidePortal()
	{
		Portal.SetActive(false);
	}

	void SuckInNinja()
	{
        if (ninjaMoveTween != null)
		{
			ninjaMoveTween.complete();
			ninjaMoveTween.destroy();
			ninjaMoveTween = null;
		}

		NinjaAnimation.state.SetAnimation(0, "JumpDown", false);

        // The tilt is applied right away. tiltTween is built but never added, so it does not run.
        Ninja.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 30));

        GoTweenConfig tiltTweenConfig = new GoTweenConfig()
            .localRotation(new Vector3(0, 0, 30));

        GoTween tiltTween = new GoTween(Ninja.transform, 0.05f, tiltTweenConfig);



        // Over 0.6 s the ninja moves to x -500 while each scale axis shrinks toward 0.03.
        GoTweenConfig goTweenConfig = new GoTweenConfig()
			.position(new Vector3(-500, Ninja.transform.position.y, Ninja.transform.position.z)).scale(0.03f);	
		
		GoTween goTween = new GoTween(Ninja.transform,0.6f,goTweenConfig);

		GoTweenChain goTweenChain = new GoTweenChain(); // Holds our tweens to play sequentially
		
		goTweenChain
            .append(goTween);
		
		goTweenChain.play();
        
		// The 0.8 s delay lets the 0.6 s shrink finish before the ninja is hidden.
		Invoke("HideNinja",0.8f);
	}	

	void HideSpeechBubble()
	{
		SpeechBubble.SetActive(false);
	}
	
	void ShowSpeechBubble()
	{
		SpeechBubble.SetActive(true);
		Invoke("HideSpeechBubble", 0.8f);
	}

	void ShowSamuraiRunning()
	{
		// The bubble appears 0.2 s into the run and hides 0.8 s later.
		Invoke("ShowSpeechBubble",0.2f);

		Samurai.SetActive(true);
		
		float screenwidth = tk2dCamera.Instance.ScreenExtents.width;
		
		GoTweenConfig goTweenConfig = new GoTweenConfig()
			.position(new Vector3(screenwidth * 1.2f,Samurai.transform.position.y,Samurai.transform.position.z));	

		// When the 4 s run completes, the installer scene loads.
		goTweenConfig.onComplete(ShowInstallScreen);

		GoTween goTween = new GoTween(Samurai.transform,4.0f,goTweenConfig);

		goTween.autoRemoveOnComplete = true;
		
		Go.addTween(goTween);
		
	}

	void ShowInstallScreen(AbstractGoTween tween)
	{
		Application.LoadLevelAsync("InstallerScene");
	}
}
