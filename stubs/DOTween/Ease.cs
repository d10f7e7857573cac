// Stand-in for DOTween's Ease: the easing curves a tween can use.
namespace DG.Tweening
{
	public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad }
}
