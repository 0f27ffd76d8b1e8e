/*
 * Plays the attached particle system on request. From the managed update loop, it destroys the
 * object through PrefabHelper once the system is no longer alive.
 */
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Events.Loops;
using Archon.SwissArmyLib.Utils;
using UnityEngine;

namespace DORLAVIA {
	public class ParticleAutoDestroy : ManagedUpdateBehaviour  {
		private ParticleSystem m_Particle;
		private bool m_IsRunning;
		public void StartRunning() {
			m_IsRunning = true;
			if (m_Particle == null)
				m_Particle = GetComponent<ParticleSystem> ();
			m_Particle.Play ();
		}
		public override void OnUpdate() {
			// The flag stays false until StartRunning, so the particle reference is not read while
			// still unset.
			if (m_IsRunning && !m_Particle.IsAlive()) {
				m_IsRunning = false;
				PrefabHelper.Destroy (gameObject);
			}
		}
	}
}
