/*
 * Wraps an object's Transform.
 */
using UnityEngine;

namespace DORLAVIA
{
	public class TransformComponent
	{
		public Transform Value;

		public TransformComponent(Transform value)
		{
			Value = value;
		}
	}
}
