// Unity stand-in: the keyboard. No device is read, so no key is ever down.
namespace UnityEngine
{
	public enum KeyCode
	{
		None,
		Return,
		KeypadEnter,
		Tab,
		Escape
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key)
		{
			return false;
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return false;
		}

		public static bool GetKey(KeyCode key)
		{
			return false;
		}
	}
}
