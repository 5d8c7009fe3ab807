/*
 * Holds object kinds with None at -1, clip wrap modes, and a callback delegate that receives the
 * clip.
 */
using UnityEngine;

public enum GAFObjectType
{
	None				= -1,
	Texture				= 0,
	TextField			= 1,
	Timeline			= 2
};

public enum GAFWrapMode
{
	Once				= 0,
	Loop				= 1
};

public delegate void GAFMovieClipCallback(GAFMovieClip _Clip);
