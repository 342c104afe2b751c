// EZGUI stand-in: a line of text. Nothing draws; it keeps its text and look, and measures the
// text by its character size.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public enum Alignment_Type
	{
		Left,
		Center,
		Right
	}

	public enum Anchor_Pos
	{
		Upper_Left,
		Upper_Center,
		Upper_Right,
		Middle_Left,
		Middle_Center,
		Middle_Right,
		Lower_Left,
		Lower_Center,
		Lower_Right
	}

	public Alignment_Type alignment;
	public Anchor_Pos anchor;
	public float characterSize = 1f;
	public float lineSpacing = 1.1f;
	public Color color = Color.white;
	private string text = string.Empty;
	private bool hidden;

	public string Text
	{
		get { return text; }
		set { text = value ?? string.Empty; }
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	public void Hide(bool hide)
	{
		hidden = hide;
	}

	public bool IsHidden()
	{
		return hidden;
	}

	public float BaseHeight
	{
		get { return characterSize; }
	}

	public float TotalWidth
	{
		get
		{
			int longest = 0;
			foreach (string line in text.Split('\n'))
				longest = Mathf.Max(longest, line.Length);
			// Each character counts as half the character size wide, where EZGUI measures the
			// font's glyphs: size 1 and "abcd\nab" give 2.
			return longest * characterSize * 0.5f;
		}
	}

	public Vector3 BottomRight
	{
		get { return new Vector3(TotalWidth, -text.Split('\n').Length * characterSize * lineSpacing, 0f); }
	}
}
