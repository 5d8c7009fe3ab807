// Stand-in for the 2D Toolkit (tk2d) plug-in: a named animation clip (frames played at fps, looping or once).
using System;

[Serializable]
public class tk2dSpriteAnimationClip
{
	public enum WrapMode
	{
		Loop,
		Once
	}

	public string name;
	public float fps = 30.0f;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public WrapMode wrapMode = WrapMode.Loop;

	public tk2dSpriteAnimationClip()
	{
	}

	public tk2dSpriteAnimationClip(string clipName, float clipFps, WrapMode clipWrapMode, tk2dSpriteAnimationFrame[] clipFrames)
	{
		name = clipName;
		fps = clipFps;
		wrapMode = clipWrapMode;
		frames = clipFrames ?? new tk2dSpriteAnimationFrame[0];
	}
}
