// Unity stand-in: a component that can be switched on and off.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		private bool enabled_ = true;

		public bool enabled
		{
			get { return enabled_; }
			set
			{
				if (enabled_ == value)
					return;
				enabled_ = value;
				if (this is MonoBehaviour && gameObject.activeInHierarchy)
					Engine.EnabledChanged((MonoBehaviour)this, value);
			}
		}
	}
}
