// Unity stand-in: a text file of the Resources folder.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string name, string text)
		{
			this.name = name;
			this.text = text;
		}

		public string text { get; private set; }
	}
}
