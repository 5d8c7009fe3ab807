// Stand-in for the GAF animation runtime: one object's state in a frame (position, depth, 2x2 matrix).
public class GAFObjectStateData
{
	public float tX;
	public float tY;
	public int zOrder;
	public float a = 1.0f;
	public float b;
	public float c;
	public float d = 1.0f;
}
