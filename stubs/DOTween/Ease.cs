// Stand-in for DOTween's Ease: the easing curves a tween can use.
namespace DG.Tweening
{
	public enum Ease { Linear, InQuad, OutQuad, InOutQuad }
}
