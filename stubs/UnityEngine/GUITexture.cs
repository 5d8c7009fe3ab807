// Stand-in for the Unity engine: GUITexture, a screen-space picture placed by its transform in
// viewport units plus a pixel inset. It holds its values and draws nothing; HitTest uses its rectangle.
namespace UnityEngine
{
	public class GUITexture : Behaviour
	{
		private Color m_Color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		private Rect m_PixelInset = new Rect(0f, 0f, 0f, 0f);

		public Color color { get { return m_Color; } set { m_Color = value; } }
		public Rect pixelInset { get { return m_PixelInset; } set { m_PixelInset = value; } }

		// The rectangle on the screen in pixels.
		public Rect GetScreenRect()
		{
			Vector3 pos = transform.position;
			Vector3 scale = transform.localScale;
			float w = scale.x * Screen.width + m_PixelInset.width;
			float h = scale.y * Screen.height + m_PixelInset.height;
			float x = pos.x * Screen.width - scale.x * Screen.width * 0.5f + m_PixelInset.x;
			float y = pos.y * Screen.height - scale.y * Screen.height * 0.5f + m_PixelInset.y;
			return new Rect(x, y, w, h);
		}

		public bool HitTest(Vector3 screenPosition)
		{
			return enabled && gameObject.activeInHierarchy && GetScreenRect().Contains(screenPosition);
		}
	}
}
