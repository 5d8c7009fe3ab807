// Stand-in for the Unity engine: Texture, Texture2D and their enums. A texture holds its size and
// pixels; LoadImage reads the size from PNG or JPEG data. Nothing is drawn.
using System;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2
	}

	public class Texture : Object
	{
		protected int m_Width;
		protected int m_Height;
		private TextureWrapMode m_WrapMode = TextureWrapMode.Repeat;
		private FilterMode m_FilterMode = FilterMode.Bilinear;
		private int m_AnisoLevel = 1;

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public TextureWrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
		public FilterMode filterMode { get { return m_FilterMode; } set { m_FilterMode = value; } }
		public int anisoLevel { get { return m_AnisoLevel; } set { m_AnisoLevel = value; } }
	}

	public class Texture2D : Texture
	{
		private Color[] m_Pixels;
		private TextureFormat m_Format = TextureFormat.RGBA32;

		// Blank placeholder art (Resources).
		internal Texture2D() : this(2, 2)
		{
		}

		public Texture2D(int width, int height)
		{
			m_Width = Math.Max(1, width);
			m_Height = Math.Max(1, height);
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
			m_Format = format;
		}

		public TextureFormat format { get { return m_Format; } }
		public int mipmapCount { get { return 1; } }

		public override int width { get { return m_Width; } set { throw new Exception("Texture2D width is read-only; use Resize"); } }
		public override int height { get { return m_Height; } set { throw new Exception("Texture2D height is read-only; use Resize"); } }

		private Color[] Pixels
		{
			get
			{
				if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height)
				{
					m_Pixels = new Color[m_Width * m_Height];
					for (int i = 0; i < m_Pixels.Length; i++)
					{
						m_Pixels[i] = Color.white;
					}
				}
				return m_Pixels;
			}
		}

		public Color GetPixel(int x, int y)
		{
			x = Mathf.Clamp(x, 0, m_Width - 1);
			y = Mathf.Clamp(y, 0, m_Height - 1);
			return Pixels[y * m_Width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height)
			{
				return;
			}
			Pixels[y * m_Width + x] = color;
		}

		public Color[] GetPixels()
		{
			return (Color[])Pixels.Clone();
		}

		public void SetPixels(Color[] colors)
		{
			if (colors == null || colors.Length != m_Width * m_Height)
			{
				throw new ArgumentException("SetPixels: the array size does not match the texture");
			}
			m_Pixels = (Color[])colors.Clone();
		}

		public void Apply()
		{
		}

		public void Apply(bool updateMipmaps)
		{
		}

		public bool Resize(int width, int height)
		{
			m_Width = Math.Max(1, width);
			m_Height = Math.Max(1, height);
			m_Pixels = null;
			return true;
		}

		// Takes the image's size from PNG or JPEG data; false (and an unchanged texture) for anything else.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (!ReadImageSize(data, out w, out h))
			{
				return false;
			}
			m_Width = w;
			m_Height = h;
			m_Pixels = null;
			return true;
		}

		internal static bool ReadImageSize(byte[] data, out int w, out int h)
		{
			w = 0;
			h = 0;
			if (data == null || data.Length < 24)
			{
				return false;
			}
			// PNG: signature, then the IHDR chunk with big-endian width and height.
			if (data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47)
			{
				w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
				return w > 0 && h > 0;
			}
			// JPEG: walk the segments to a start-of-frame marker.
			if (data[0] == 0xFF && data[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < data.Length)
				{
					if (data[i] != 0xFF)
					{
						i++;
						continue;
					}
					byte marker = data[i + 1];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						h = (data[i + 5] << 8) | data[i + 6];
						w = (data[i + 7] << 8) | data[i + 8];
						return w > 0 && h > 0;
					}
					int length = (data[i + 2] << 8) | data[i + 3];
					i += 2 + length;
				}
			}
			return false;
		}
	}
}
