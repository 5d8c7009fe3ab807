// Stand-in for the 2D Toolkit (tk2d) plug-in: an animation library, a placeholder asset holding named clips.
using UnityEngine;

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public tk2dSpriteAnimationClip GetClipByName(string clipName)
	{
		int id = GetClipIdByName(clipName);
		return id == -1 ? null : clips[id];
	}

	/// <summary>
	/// Index of the named clip, -1 when the library holds none.
	/// </summary>
	public int GetClipIdByName(string clipName)
	{
		if (clips == null)
		{
			return -1;
		}
		for (int i = 0; i < clips.Length; i++)
		{
			if (clips[i] != null && clips[i].name == clipName)
			{
				return i;
			}
		}
		return -1;
	}

	public tk2dSpriteAnimationClip GetClipById(int clipId)
	{
		if (clips == null || clipId < 0 || clipId >= clips.Length)
		{
			return null;
		}
		return clips[clipId];
	}
}
