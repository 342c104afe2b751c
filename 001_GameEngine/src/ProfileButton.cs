using UnityEngine;

/// <summary>
/// The button of a friend's profile, coloured by whether the friend is online.
/// </summary>
public class ProfileButton : MonoBehaviour
{
	[SerializeField]
	private UIButton _button;
	public Color onlineColor = Color.white;
	public Color offlineColor = Color.gray;

	public UIButton UIButton
	{
		get { return _button; }
	}

	public void AddValueChangedDelegate(EZValueChangedDelegate del)
	{
		_button.AddValueChangedDelegate(del);
	}

	public void RemoveValueChangedDelegate(EZValueChangedDelegate del)
	{
		_button.RemoveValueChangedDelegate(del);
	}

	public void UpdateColors(bool online)
	{
		_button.SetColor(online ? onlineColor : offlineColor);
	}
}
