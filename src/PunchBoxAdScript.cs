/*
 * Plays a short scripted scene and then loads the installer scene. Invoke timers drive the
 * opening: zoom in at 1 s, zoom out and show the samurai at 3 s, and start the ninja's slide
 * toward the punch hand at 4 s. From then on Update polls positions and flags each frame. When the
 * ninja reaches the hand, it is punched and knocked back along a spline, and then both characters
 * move right, each rolling once near the hand, until the ninja passes 1.1 screen widths. A Go
 * tween callback hands control back to Update by clearing isMovingBack.
 */
using UnityEngine;

public class PunchBoxAdScript : MonoBehaviour {

	public GameObject Samurai;
	public GameObject Punchbox;
	public GameObject PunchHand;
	public GameObject SpeechBubble;
	public GameObject Ninja;
	public tk2dTextMesh SpeechText;

	private SkeletonAnimation NinjaAnimation;
	private SkeletonAnimation SamuraAnimation;
	/// <summary>
	/// Starting position, saved so the end of the knock-back can restore the ninja's y and z.
	/// </summary>
	private Vector3 ninjaPosition;
	private float screenwidth;
	private float screenheight;
	/// <summary>
	/// Kept so that MoveBackNinja can finish and discard the approach slide when the punch lands.
	/// </summary>
	private GoTween ninjaMoveTween;
	
	/// <summary>
	/// Set once when the punch lands and never cleared, so the hit happens a single time.
	/// </summary>
	private bool  isNinjaHit;
	private bool SamuraiMoveAlongPath;
	private bool NinjaMoveAlongPath;
    private bool shouldShowInstallScreen;
	
	private bool ShouldMoveSamurai;
	/// <summary>
	/// True while the knock-back tween runs; it blocks the ninja's per-frame walk until
	/// ShowSamuraiRunning clears it.
	/// </summary>
	private bool isMovingBack;

	void Start () 
	{
		ninjaPosition = Ninja.transform.position;

		NinjaAnimation = Ninja.GetComponent<SkeletonAnimation>();
		// Zeroed colour channels draw the skeleton in black.
		NinjaAnimation.skeleton.r = 0;
		NinjaAnimation.skeleton.g = 0;
		NinjaAnimation.skeleton.b = 0;

		SamuraAnimation = Samurai.GetComponent<SkeletonAnimation>();

		PunchHand.SetActive(false);
		
		SamuraAnimation.skeleton.r = 0;
		SamuraAnimation.skeleton.g = 0;
		SamuraAnimation.skeleton.b = 0;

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
		CameraZoom.instance.ZoomSpeed = 4.0f;
		CameraZoom.instance.Zoomfactor = 1.0f;
		
		CameraZoom.instance.CameraPosition = new Vector3(-106,-106,-10);

		SamuraAnimation.skeleton.r = 0;
		SamuraAnimation.skeleton.g = 0;
		SamuraAnimation.skeleton.b = 0;
		
		Samurai.SetActive(true);

		Invoke ("MoveNinja", 1.0f);
	}


	public void MoveNinja()
	{
		// Only x changes: the ninja slides to the punch hand's x over 1 s and keeps its own y and
		// z.
		GoTweenConfig goTweenConfig = new GoTweenConfig()
			.position(new Vector3(PunchHand.transform.position.x,Ninja.transform.position.y,Ninja.transform.position.z));	
		
		ninjaMoveTween = new GoTween(Ninja.transform,1.0f,goTweenConfig);
		ninjaMoveTween.autoRemoveOnComplete = true;

		Go.addTween(ninjaMoveTween);

		// From the next frame on, Update starts moving the samurai.
		ShouldMoveSamurai = true;
	}



	void Update () 
	{	
		// Read every frame, so MoveBackNinja, which is called from Update, builds its path from
		// the current screen extents.
		screenwidth = tk2dCamera.Instance.ScreenExtents.width;
		screenheight = tk2dCamera.Instance.ScreenExtents.height;
		
		if(ShouldMoveSamurai == true)
		{
			Samurai.SetActive(true);
			if(Samurai.transform.position.x < (screenwidth * 1.2f))
			{

				// Rolls once when the samurai gets within about 50 units of the hand's x; with the
				// hand at 500, that is any samurai x above 449.9. Once the roll has started this
				// test fails, so the else branch keeps translating 15 units per frame alongside
				// the path tween.
				if(PunchHand.transform.position.x - 50.0f - Samurai.transform.position.x < 0.1f && SamuraiMoveAlongPath == false)
				{
					SamuraAnimation.state.SetAnimation(0, "Roll", true);
					MoveSamuraAlongPath();
				}
				else
				{
					Samurai.transform.Translate(Vector3.right * (5.0f * 3.0f));
				}
			}
		}
		
		if(isNinjaHit == false)
		{
			// Checked from the first frame, not only after MoveNinja, and it fires as soon as the
			// ninja is within 0.1 of the hand's x or past it.
			if(PunchHand.transform.position.x - Ninja.transform.position.x < 0.1f)
			{
				isNinjaHit = true;

				HitNinja();

				// Runs in the same frame as HitNinja; it sets isMovingBack, so the walk branch
				// below waits for the knock-back to end.
				MoveBackNinja();
			}
		}
		
		
		else if(isMovingBack == false)
		{
			if(Ninja.transform.position.x < (screenwidth * 1.1f))
			{
				// Same one-time roll test as the samurai's; after the roll, the ninja keeps moving
				// 10 units per frame.
				if(PunchHand.transform.position.x - 50.0f - Ninja.transform.position.x < 0.1f && NinjaMoveAlongPath == false)
				{
					Ninja.GetComponent<AudioSource>().enabled = true;
					NinjaAnimation.state.SetAnimation(0, "Roll", true);
					MoveNinjaAlongPath();
				}
				else
				{
					Ninja.transform.Translate(Vector3.right * (5.0f * 2.0f));
				}
			}
			else
			{
				// Reached on every frame once the ninja is past 1.1 screen widths;
				// ShowInstallScreen's flag keeps the load to one call.
				ShowInstallScreen();
			}
		}	
	}
	
	public void MoveBackNinja()
	{
		ShowSpeechBubble();
		
		// Ends the approach slide so that it no longer drives the ninja's position during the
		// knock-back.
		if(ninjaMoveTween != null)
		{
			ninjaMoveTween.complete();
			ninjaMoveTween.destroy();
			ninjaMoveTween = null;
		}
		
		isMovingBack = true;
		
		NinjaAnimation.state.SetAnimation(0, "Roll", true);
		
		// The control points scale with the screen: at 1000 by 600 they are (0,0), (-100,240),
		// (-400,480) and (-600,0), an arc up and to the left.
		Vector3[] path = new[]
		{
			new Vector3(0, 0, 0),
			new Vector3(-screenwidth * (0.1f), screenheight * (0.4f), 0),
			new Vector3(-screenwidth * (0.4f), screenheight * (0.8f), 0),
			new Vector3(-screenwidth * (0.6f), 0, 0)
		};
		
		GoSpline spline = new GoSpline(path);
		spline.closePath();
		
		GoTweenConfig goTweenConfig = new GoTweenConfig()
			.positionPath(spline);
		
		// The callback restores the ninja's walk state once the 0.6 s arc ends.
		goTweenConfig.onComplete(ShowSamuraiRunning);
		
		GoTween goTween = new GoTween(Ninja.transform,0.6f,goTweenConfig);
		
		goTween.autoRemoveOnComplete = true;
		
		GoTweenChain goTweenChain = new GoTweenChain(); // Holds our tweens to play sequentially
		
		goTweenChain
			.append(goTween);
		
		goTweenChain.play();
		
	}



	
	public void HitNinja()
	{
		PunchHand.SetActive(true);
		PunchHand.GetComponent<tk2dSpriteAnimator>().Play();
		
		// The hand hides after 0.8 s, the same delay the speech bubble uses.
		Invoke("HideHand", 0.8f);
	}
	
	public void HideHand()
	{
		PunchHand.SetActive(false);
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
	
	
	void ShowRunning(AbstractGoTween goTween)
	{
		SamuraAnimation.state.SetAnimation(0, "Run", true);
	}
	
	void ShowNinjaRunning(AbstractGoTween goTween)
	{
		NinjaAnimation.state.SetAnimation(0, "Run", true);
	}
	
	void MoveSamuraAlongPath()
	{
		// Set before the tween starts so that Update does not begin a second roll on the next
		// frame.
		SamuraiMoveAlongPath = true;
		
		Vector3[] path = new[]
		{
			new Vector3(0, 0, 0),
			new Vector3(200, 200, 0),
			new Vector3(400, 500, 0),
			new Vector3(600, 0, 0)
		};
		
		GoSpline spline = new GoSpline(path);
		spline.closePath();
		
		GoTweenConfig goTweenConfig = new GoTweenConfig()
			.positionPath(spline);
		
		goTweenConfig.onComplete(ShowRunning);
		
		// Go.to builds and starts the tween at once, whereas MoveNinja needs a separate addTween
		// call.
		GoTween goTween = Go.to(Samurai.transform,0.5f,goTweenConfig);
		
		goTween.autoRemoveOnComplete = true;
	}
	
	void MoveNinjaAlongPath()
	{
		NinjaMoveAlongPath = true;
		
		Vector3[] path = new[]
		{
			new Vector3(0, 0, 0),
			new Vector3(200, 200, 0),
			new Vector3(400, 500, 0),
			new Vector3(600, 0, 0)
		};
		
		GoSpline spline = new GoSpline(path);
		spline.closePath();
		
		GoTweenConfig goTweenConfig = new GoTweenConfig()
			.positionPath(spline);
		
		goTweenConfig.onComplete(ShowNinjaRunning);
		
		GoTween goTween = Go.to(Ninja.transform,0.5f,goTweenConfig);
		
		goTween.autoRemoveOnComplete = true;
	}
	
	
	/// <summary>
	/// Runs when the knock-back ends. It sets the ninja's run animation, puts the ninja's y and z
	/// back to their starting values, and clears isMovingBack so that Update resumes the ninja's
	/// walk.
	/// </summary>
	void ShowSamuraiRunning(AbstractGoTween goTween)
	{
		NinjaAnimation.state.SetAnimation(0, "Run", true);
		
		Ninja.transform.position = new Vector3(Ninja.transform.position.x,ninjaPosition.y,ninjaPosition.z);
		
		Samurai.SetActive(true);
		
		isMovingBack = false;
		
	}


    private void ShowInstallScreen()
    {
        // Guards against the repeated calls from Update, so the scene load starts only once.
        if(shouldShowInstallScreen == false)
        {
            shouldShowInstallScreen = true;
            Application.LoadLevelAsync("InstallerScene");
        }
    }

}
