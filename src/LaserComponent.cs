/*
 * Holds an obstacle's vertical and horizontal laser objects, their transforms and particle
 * systems, its LaserType and an activation flag that starts false.
 */
using CyrorenGame.Core;
using UnityEngine;

namespace DORLAVIA
{
	public class LaserComponent
	{
		public GameObject ObjV;
		public GameObject ObjH;
		public Transform TransV;
		public Transform TransH;
		public Vector2 Scale;
		public LaserType Type;

		public bool IsActivated;

		public ParticleSystem EffectV;
		public ParticleSystem EffectH;

		public LaserComponent(GameObject objLaserV, GameObject objLaserH, LaserType type)
		{
			ObjH = objLaserH;
			ObjV = objLaserV;

			// Each laser object is optional. A supplied one is shown immediately, and its
			// ParticleSystem is looked up, which is null if the object has none.
			if (ObjH != null)
			{
				TransH = ObjH.transform;
				EffectH = ObjH.GetComponent<ParticleSystem>();

				ObjH.SetActive(true);
			}
			if (ObjV != null)
			{
				TransV = ObjV.transform;
				EffectV = ObjV.GetComponent<ParticleSystem>();
				ObjV.SetActive(true);
			}
			Type = type;
			IsActivated = false;
		}
	}
}
