// Stand-in for Unity's Behaviour (UnityEngine): the enabled flag with OnEnable/OnDisable.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (go == null || !awoken || destroyed) return;
				if (value) Lifecycle.Enable(this);
				else Lifecycle.Disable(this);
			}
		}
	}
}
