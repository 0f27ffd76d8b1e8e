/*
 * Holds a shadow's renderer, transform, starting scale and a tween slot. A colour passed to the
 * constructor replaces the renderer's colour; null keeps the current one.
 */
using DG.Tweening;
using UnityEngine;

namespace DORLAVIA
{
	public class ShadowComponent
	{
		public SpriteRenderer Renderer;
		public Transform Transform;
		public Vector2 StartScale;
		
		public bool IsTweening;
		public Tweener Tween;

		public ShadowComponent(SpriteRenderer shadowRenderer, Color? shadowColor = null)
		{
			Renderer = shadowRenderer;
			if (shadowColor.HasValue)
			{
				Renderer.color = shadowColor.Value;
			}
			Transform = Renderer.transform;
			// localScale is a Vector3, so its z component is dropped here.
			StartScale = Transform.localScale;
		}
	}
}
