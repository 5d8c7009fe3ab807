// Stand-in for the GAF animation runtime: one animated object of a movie clip, with its mesh and transform.
using UnityEngine;

public class GAFAnimationObject
{
	public GAFMovieClip movieClip;
	public MeshFilter filter;
	public Transform transform;
}
