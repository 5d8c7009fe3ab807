// Stand-in for the GAF animation runtime: a movie clip's conversion settings.
using System;

[Serializable]
public class GAFMovieClipSettings
{
	public float pixelsPerUnit = 100.0f;
	public float scale = 1.0f;
}
