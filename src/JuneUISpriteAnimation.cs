/*
 * Cycles a UISprite through atlas sprites named with a prefix followed by a frame number.
 * RebuildSpriteList gathers the names in the frame range into mSpriteNames. It runs at Start, when
 * namePrefix changes, and in PlayAnimFrames. Update then switches to the next name at mFPS. Frames
 * advance only while the game runs, even though the component also executes in edit mode.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("NGUI/UI/June Sprite Animation")]
[RequireComponent(typeof(UISprite))]
[ExecuteInEditMode]
public class JuneUISpriteAnimation : MonoBehaviour
{
	private UISprite mSprite;
	private float mDelta;
	private int mIndex;
	[SerializeField][HideInInspector]
	private int mFPS = 30;
	[SerializeField][HideInInspector]
	private string mPrefix = string.Empty;
	[HideInInspector][SerializeField]
	private bool mLoop = true;
	private bool mActive = true;
	private List<string> mSpriteNames = new List<string>();
	public bool MakePixelPerfectOnUpdate = true;

	protected int _startFrame = -1;
	protected int _endFrame = -1;
	protected bool _pingpong;
	/// <summary>
	/// Total number of frames in the animation.
	/// </summary>

	public int frames { get { return mSpriteNames.Count; } }

	/// <summary>
	/// Animation framerate.
	/// </summary>
	public int framesPerSecond { get { return mFPS; } set { mFPS = value; } }

	/// <summary>
	/// Set the sprite name prefix, used by animation.
	/// </summary>

	public string namePrefix
	{
		get
		{
			return mPrefix;
		}
		set
		{
			if (mPrefix != value)
			{
				mPrefix = value;
				RebuildSpriteList();
			}
		}
	}

	/// <summary>
	/// Set if the animation should be looping or not.
	/// </summary>

	public bool loop { get { return mLoop; } set { mLoop = value; } }

	/// <summary>
	/// Is the animation still playing ?
	/// </summary>

	public bool isDone { get { return mActive; } }
	/// <summary>
	/// Rebuild the sprite list after changing the sprite name.
	/// </summary>
	
	void Start()
	{
		RebuildSpriteList();
	}
	/// <summary>
	/// Advance the animation.
	/// </summary>

	void Update()
	{
		// Needs at least two names. mDelta collects elapsed time, and a frame advances once mDelta
		// passes 1/mFPS, e.g. about 0.033 seconds at 30 fps. Only one rate is subtracted, so a
		// long frame still advances a single step.
		if (mActive && mSpriteNames.Count > 1 && Application.isPlaying && mFPS > 0f)
		{
			mDelta += Time.deltaTime;
			float rate = 1f / mFPS;

			if (rate < mDelta)
			{
				mDelta = (rate > 0f) ? mDelta - rate : 0f;

				// Without loop, wrapping stops playback before any name is set, so the last frame
				// stays on screen.
				if (++mIndex >= mSpriteNames.Count)
				{
					mIndex = 0;
					mActive = loop;
				}

				if (mActive)
				{
					mSprite.spriteName = mSpriteNames[mIndex];
					if (MakePixelPerfectOnUpdate) mSprite.MakePixelPerfect();
				}
			}
		}
	}

	void RebuildSpriteList()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mSpriteNames.Clear();

		if (mSprite != null && mSprite.atlas != null)
		{
			List<UISpriteData> sprites = mSprite.atlas.spriteList;

			// Names sort as strings, so frames run in lexicographic order: the prefix followed by
			// 10 comes before the prefix followed by 2.
			sprites.Sort(delegate(UISpriteData a, UISpriteData b) { return a.name.CompareTo(b.name); });

			if(_startFrame < 0) _startFrame = 0;
			// -1 means unset. The end clamp uses the atlas's total sprite count, not frame
			// numbers.
			if(_endFrame < 0 || _endFrame >= sprites.Count) _endFrame = sprites.Count - 1;
			
			for (int i = 0; i < sprites.Count; ++i)
			{
				UISpriteData sp = sprites[i];

				if (string.IsNullOrEmpty(mPrefix) || sp.name.StartsWith(mPrefix))
				{
					string extension = sp.name.Replace(mPrefix,string.Empty);
					
					// Every name matching the prefix must end in an integer, or int.Parse throws.
					int value = int.Parse(extension);
					if(value >= _startFrame && value <= _endFrame)
					{
						mSpriteNames.Add(sp.name);
					}
				}
			}
			// Pingpong appends the range again backwards without its last frame, e.g. frames 1 to
			// 4 play 1,2,3,4,3,2,1.
			if(_pingpong)
			{
				for (int i = sprites.Count - 1; i >= 0 ; i--)
				{
					UISpriteData sp = sprites[i];
					
					if (string.IsNullOrEmpty(mPrefix) || sp.name.StartsWith(mPrefix))
					{
						string extension = sp.name.Replace(mPrefix,string.Empty);
						
						int value = int.Parse(extension);
						if(value >= _startFrame && value <= _endFrame - 1)
						{
							mSpriteNames.Add(sp.name);
						}
					}
				}
			}
		}
	}

	public void Reset()
	{
		mActive = true;
		mIndex = 0;
	}

	public void PlayAnimFrames(int startFrame, int endFrame, bool pingpong = false)
	{
		Reset();
		_startFrame = startFrame;
		_endFrame = endFrame;
		_pingpong = pingpong;
		RebuildSpriteList();
	}

}
