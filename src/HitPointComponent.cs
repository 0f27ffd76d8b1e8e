/*
 * Holds an obstacle's remaining hit points together with its sprite data and renderer.
 */
using UnityEngine;

namespace DORLAVIA
{
	public class HitPointComponent
	{
		public int Value;
		public SpriteHitPointData SpriteHp;
		public SpriteRenderer Renderer;

		public HitPointComponent(int value, SpriteHitPointData spriteHp, SpriteRenderer renderer)
		{
			Value = value;
			SpriteHp = spriteHp;
			Renderer = renderer;
		}
	}
}
