// Stand-in for the 2D Toolkit (tk2d) plug-in: the pixel scale a tk2dCamera uses at one screen resolution.
using System;

[Serializable]
public class tk2dCameraResolutionOverride
{
	public int width;
	public int height;
	public float scale = 1.0f;
}
