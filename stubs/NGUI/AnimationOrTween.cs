// Stand-in for NGUI 2.x's AnimationOrTween namespace: the play direction enum.
namespace AnimationOrTween
{
	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
}
