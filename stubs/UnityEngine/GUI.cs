// Unity stand-in: the immediate-mode GUI. Nothing draws and no device is read, so fields keep
// their text and buttons are never pressed.
namespace UnityEngine
{
	public static class GUI
	{
		public static string TextField(Rect position, string text, int maxLength)
		{
			return text;
		}

		public static string PasswordField(Rect position, string password, char maskChar, int maxLength)
		{
			return password;
		}

		public static string TextArea(Rect position, string text, int maxLength)
		{
			return text;
		}

		public static bool Button(Rect position, string text)
		{
			return false;
		}
	}
}
