// Unity stand-in: the base of everything the engine holds.
namespace UnityEngine
{
	public class Object
	{
		public string name;
	}
}
