// Easing functions (Penner: t, start, change, duration) for the styles the game names.
namespace JalraRix
{
	public static partial class Easing
	{
		public enum Style { Linear }

		public delegate float EaseMethod(float t, float start, float change, float duration);

		public static EaseMethod GetEaseMethod(Style style)
		{
			return Linear;
		}

		public static float Linear(float t, float start, float change, float duration)
		{
			return change * t / duration + start;
		}
	}
}
