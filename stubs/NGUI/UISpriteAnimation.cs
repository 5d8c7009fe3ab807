// Stand-in for the NGUI plug-in: UISpriteAnimation, steps the UISprite on its object through the atlas
// sprites whose names start with namePrefix (in name order), framesPerSecond a second.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The name list fills only in Start, ResetToBeginning, frames or a namePrefix change. Update does
/// nothing with fewer than two names, no UISprite or atlas, or a rate of zero or less. A
/// non-looping run stops on its last frame.
/// </summary>
public class UISpriteAnimation : MonoBehaviour
{
	[SerializeField] int mFPS = 30;
	[SerializeField] string mPrefix = "";
	[SerializeField] bool mLoop = true;

	List<string> mSpriteNames = new List<string>();
	float mDelta = 0f;
	int mIndex = 0;
	bool mActive = true;

	public int frames { get { RebuildSpriteList(); return mSpriteNames.Count; } }

	public int framesPerSecond
	{
		get { return mFPS; }
		set { mFPS = value; }
	}

	public string namePrefix
	{
		get { return mPrefix; }
		set
		{
			if (mPrefix != value)
			{
				mPrefix = value ?? "";
				RebuildSpriteList();
			}
		}
	}

	public bool loop
	{
		get { return mLoop; }
		set { mLoop = value; }
	}

	void Start()
	{
		RebuildSpriteList();
	}

	void Update()
	{
		if (!mActive || mSpriteNames.Count < 2 || mFPS <= 0) return;
		mDelta += Time.deltaTime;
		float rate = 1f / mFPS;
		while (mActive && mDelta >= rate)
		{
			mDelta -= rate;
			if (++mIndex >= mSpriteNames.Count)
			{
				mIndex = 0;
				mActive = mLoop;
				if (!mActive) mIndex = mSpriteNames.Count - 1;
			}
			ShowFrame();
		}
	}

	/// <summary>Back to the first frame, playing.</summary>
	public void ResetToBeginning()
	{
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		RebuildSpriteList();
		ShowFrame();
	}

	void ShowFrame()
	{
		UISprite sprite = GetComponent<UISprite>();
		if (sprite != null && mIndex < mSpriteNames.Count)
		{
			sprite.spriteName = mSpriteNames[mIndex];
			sprite.MakePixelPerfect();
		}
	}

	void RebuildSpriteList()
	{
		mSpriteNames.Clear();
		UISprite sprite = GetComponent<UISprite>();
		if (sprite == null || sprite.atlas == null) return;
		foreach (UISpriteData sp in sprite.atlas.spriteList)
		{
			if (sp != null && (string.IsNullOrEmpty(mPrefix) || sp.name.StartsWith(mPrefix))) mSpriteNames.Add(sp.name);
		}
		mSpriteNames.Sort(string.CompareOrdinal);
		if (mIndex >= mSpriteNames.Count) mIndex = 0;
	}
}
