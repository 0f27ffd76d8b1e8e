/*
 * Logs a message when Unity reports that this object's particle system has stopped.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Archon.SwissArmyLib.Events.Loops;
using Archon.SwissArmyLib.Coroutines;

namespace DORLAVIA{
	public class ParticleCallback :MonoBehaviour{

		public void OnParticleSystemStopped(){
			Debug.Log ("StopParticle");
		}
	}
}
