/*
 * Sizes a scroll bar to the visible fraction of a list, and moves it along its track from a
 * normalized scroll position.
 */
using UnityEngine;

public class ScrollBar : MonoBehaviour
{
	[SerializeField]
	private SimpleSprite _background;
	[SerializeField]
	private SimpleSprite _bar;
	
	private float _barMaxPos;
	private bool _updateBarPos;
	private float normalHeight;
	private bool _inverse;

	public void Initialize(float containerHeight, float listHeight, bool inverse = false)
	{
		// A container of 4 in a list of 10 with a track height of 20 gives a bar 8 high with 12 of
		// travel.
		float normalBarHeight = containerHeight / listHeight;
		normalHeight = normalBarHeight * _background.height;
		_bar.SetSize(_background.width, normalHeight);
		_barMaxPos = _background.height - _bar.height;
		_inverse = inverse;
	}
	
	public void UpdateBarPosition(float normalizedPos)
	{
		if(_inverse) normalizedPos = 1 - normalizedPos;
		float extra = 0;

		// changes the height of the scroll bar when the list is scrolled over its edges
		if(normalizedPos < 0)
		{
			extra = normalizedPos;
			// At -0.1 with 12 of travel, the bar shrinks by 1.2 and stays at the top, because
			// extra is reset and the position is clamped to 0.
			_bar.SetSize(_bar.width,normalHeight + extra * _barMaxPos);
			extra = 0;
		}
		else if(normalizedPos > 1)
		{
			// Past the end, extra is kept, so the bar is pushed below its normal end by the same
			// amount it shrank.
			extra = normalizedPos - 1;
			_bar.SetSize(_bar.width,normalHeight - extra * _barMaxPos);
		}
		else
		{
			_bar.SetSize(_bar.width,normalHeight);
		}

		normalizedPos = Mathf.Clamp(normalizedPos, 0.0f, 1.0f);
		Vector3 tempPos = _bar.transform.localPosition;
		tempPos.y = (normalizedPos + extra) * -_barMaxPos; 
		_bar.transform.localPosition = tempPos;
	}
}
