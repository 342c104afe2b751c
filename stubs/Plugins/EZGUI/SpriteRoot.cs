// EZGUI stand-in: a sprite. Nothing draws; it keeps its colour, size, texture and visibility.
using UnityEngine;

public class SpriteRoot : MonoBehaviour
{
	public Color color = Color.white;
	public float width = 1f;
	public float height = 1f;
	public Texture texture;
	public Vector2 lowerLeftPixel;
	protected bool hidden;

	public Color Color
	{
		get { return color; }
		set { SetColor(value); }
	}

	public virtual void SetColor(Color c)
	{
		color = c;
	}

	public virtual void Hide(bool hide)
	{
		hidden = hide;
	}

	public bool IsHidden()
	{
		return hidden;
	}

	public void SetSize(float width, float height)
	{
		this.width = width;
		this.height = height;
	}

	public void SetTexture(Texture texture)
	{
		this.texture = texture;
	}

	public void SetPixelDimensions(int width, int height)
	{
		SetSize(width, height);
	}

	public void SetLowerLeftPixel(int x, int y)
	{
		lowerLeftPixel = new Vector2(x, y);
	}
}
