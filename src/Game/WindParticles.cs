/*
 * Wraps the ParticleSystem on the same GameObject. It starts or stops the system only when its
 * playing state differs, and exposes its simulation speed.
 */
using UnityEngine;

namespace Game
{
	public class WindParticles : MonoBehaviour
	{
		public ParticleSystem ParticleSystem
		{
			get
			{
				return GetComponent<ParticleSystem>();
			}
		}

		public void Play()
		{
			if (!ParticleSystem.isPlaying)
			{
				ParticleSystem.Play();
			}
		}

		public void Stop()
		{
			if (ParticleSystem.isPlaying)
			{
				ParticleSystem.Stop();
			}
		}

		private ParticleSystem.MainModule mainModule;

		public float SimulationSpeed
		{
			get
			{
                return ParticleSystem.main.simulationSpeed;
			}

			set
			{
				// main returns a struct handle to the system's module, so writing through the copy
				// m still changes the particle system.
				var m = ParticleSystem.main;
				m.simulationSpeed = value;
			}
		}
	}
}
