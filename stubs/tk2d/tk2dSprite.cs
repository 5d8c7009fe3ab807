// Stand-in for the 2D Toolkit (tk2d) plug-in: the plain sprite component.
public class tk2dSprite : tk2dBaseSprite
{
}
