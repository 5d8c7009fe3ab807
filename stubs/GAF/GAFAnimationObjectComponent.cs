// Stand-in for the GAF animation runtime: base of the parts that apply a frame state to an animation object.
public abstract class GAFAnimationObjectComponent
{
	protected GAFAnimationObject animationObject;
	protected GAFObjectStateData currentState;
	protected GAFMovieClip movieClip;

	public GAFAnimationObjectComponent(GAFAnimationObject _Object)
	{
		animationObject = _Object;
		movieClip = _Object.movieClip;
		currentState = new GAFObjectStateData();
	}

	public abstract void updateToState(GAFObjectStateData _State, bool _Refresh);
}
