// EZGUI stand-in: a sprite with named animations; playing one only records which is shown.
using System.Collections.Generic;

public class AutoSpriteBase : SpriteRoot
{
	private readonly Dictionary<string, UVAnimation> animations = new Dictionary<string, UVAnimation>();
	public UVAnimation currentAnimation;
	public int currentFrame;
	public bool animating;

	public UVAnimation GetAnim(string name)
	{
		UVAnimation anim;
		// Unknown names make a new animation here, indexed in order of creation; EZGUI returns
		// null for a name the sprite lacks.
		if (!animations.TryGetValue(name, out anim))
		{
			anim = new UVAnimation(name, animations.Count);
			animations.Add(name, anim);
		}
		return anim;
	}

	public void PlayAnim(string name)
	{
		PlayAnim(GetAnim(name), 0);
	}

	public void PlayAnim(string name, int frame)
	{
		PlayAnim(GetAnim(name), frame);
	}

	public void PlayAnim(int index)
	{
		PlayAnim(index, 0);
	}

	public void PlayAnim(int index, int frame)
	{
		foreach (UVAnimation anim in animations.Values)
		{
			if (anim.index == index)
			{
				PlayAnim(anim, frame);
				return;
			}
		}
		PlayAnim(GetAnim(index.ToString()), frame);
	}

	public void PlayAnim(UVAnimation anim, int frame)
	{
		currentAnimation = anim;
		currentFrame = frame;
		animating = true;
	}

	public void PauseAnim()
	{
		animating = false;
	}

	public void SetFrame(UVAnimation anim, int frame)
	{
		currentAnimation = anim;
		currentFrame = frame;
	}
}
