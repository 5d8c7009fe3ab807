// Stand-in for the GAF animation runtime: the movie clip component (src/GAFMovieClip.cs holds its enums and callback).
using UnityEngine;

public class GAFMovieClip : MonoBehaviour
{
	public GAFMovieClipSettings settings = new GAFMovieClipSettings();
}
