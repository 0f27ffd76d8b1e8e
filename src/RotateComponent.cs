/*
 * Holds a transform to rotate, its direction and its speed. The constructor caches the object's
 * transform and defaults to clockwise at speed 20.
 */
using UnityEngine;

namespace DORLAVIA
{
	public class RotateComponent
	{
		public Transform Transform;
		public bool IsClockwise;
		public float Speed;

		public RotateComponent(GameObject obj, bool isClockwise = true, float speed = 20)
		{
			Transform = obj.transform;
			IsClockwise = isClockwise;
			Speed = speed;
		}
	}
}
