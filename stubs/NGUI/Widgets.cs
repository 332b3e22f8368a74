// Stands in for the NGUI widgets (UIWidget, UILabel, UISprite, UIFont, UIPanel): they hold their values and draw nothing.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public float alpha { set { color.a = value; } }

	// Snaps the widget to whole pixels.
	public void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(MathF.Round(p.x), MathF.Round(p.y), MathF.Round(p.z));
	}
}

public class UILabel : UIWidget
{
	public string text = "";
	public UIFont font;
	public int maxLineCount;

	// Printed size in font-size units: half a unit per character of the longest line, one unit per line ("\\n" breaks a line, as in NGUI).
	public Vector2 relativeSize
	{
		get
		{
			string[] lines = (text ?? "").Replace("\\n", "\n").Split('\n');
			int width = 0;
			foreach (string line in lines) width = Math.Max(width, line.Length);
			return new Vector2(width * 0.5f, lines.Length);
		}
	}
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UIFont : MonoBehaviour
{
	public int size = 16;
}

public class UIPanel : MonoBehaviour
{
}
