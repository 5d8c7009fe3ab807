// Stand-in for the Unity engine: Texture and Texture2D. A texture holds its size; LoadImage reads the
// size from PNG or JPEG data. Nothing is drawn.
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		protected int m_Width;
		protected int m_Height;

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
	}

	public class Texture2D : Texture
	{
		// Blank placeholder art (Resources).
		internal Texture2D() : this(2, 2)
		{
		}

		public Texture2D(int width, int height)
		{
			m_Width = Math.Max(1, width);
			m_Height = Math.Max(1, height);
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
