// Stand-in for the NGUI plug-in: UILabel, a widget holding a text. Draws nothing; its size is measured
// from the characters (each half the font size wide, one font size per line; the font size is the
// transform's x scale, as in the old NGUI).
using System.Collections.Generic;
using UnityEngine;

public class UILabel : UIWidget
{
	const float GlyphAdvance = 0.5f;

	[SerializeField] string mText = "";
	[SerializeField] int mLineWidth = 0;
	Material mMaterial;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	/// <summary>Wrap width in pixels; 0 means no wrapping.</summary>
	public int lineWidth
	{
		get { return mLineWidth; }
		set { mLineWidth = value; }
	}

	public Material material
	{
		get
		{
			if (mMaterial == null) mMaterial = new Material(Shader.Find("Unlit/Text"));
			return mMaterial;
		}
		set { mMaterial = value; }
	}

	/// <summary>Size of the printed text relative to the font size (x: widest line, y: line count).</summary>
	public Vector2 relativeSize
	{
		get
		{
			List<string> lines = WrappedLines();
			int widest = 0;
			foreach (string line in lines)
			{
				if (line.Length > widest) widest = line.Length;
			}
			return new Vector2(widest * GlyphAdvance, lines.Count);
		}
	}

	internal override Vector2 localSize { get { return relativeSize; } }

	List<string> WrappedLines()
	{
		List<string> result = new List<string>();
		int maxChars = int.MaxValue;
		if (mLineWidth > 0)
		{
			float fontSize = Mathf.Abs(transform.localScale.x);
			if (fontSize <= 0f) fontSize = 1f;
			maxChars = (int)(mLineWidth / (fontSize * GlyphAdvance));
			if (maxChars < 1) maxChars = 1;
		}
		foreach (string paragraph in mText.Replace("\r", "").Split('\n'))
		{
			string current = "";
			foreach (string word in paragraph.Split(' '))
			{
				string candidate = current.Length == 0 ? word : current + " " + word;
				if (candidate.Length <= maxChars || current.Length == 0)
				{
					current = candidate;
				}
				else
				{
					result.Add(current);
					current = word;
				}
				while (current.Length > maxChars)
				{
					result.Add(current.Substring(0, maxChars));
					current = current.Substring(maxChars);
				}
			}
			result.Add(current);
		}
		return result;
	}
}
