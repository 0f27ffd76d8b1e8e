/*
 * Holds one DOTween tweener for an object.
 */
using DG.Tweening;

namespace DORLAVIA
{
	public class TweenComponent
	{
		public Tweener Value;

		public TweenComponent(Tweener tween)
		{
			Value = tween;
		}
	}
}
