/*
 * An undo step that turns emission back on for the particle system captured when the action was
 * built. A null system makes the undo do nothing.
 */
using UnityEngine;

namespace Assets.Scripts.Gameplay.TriangleScripts.Actions {
	public class TriangleParticleAction : TriangleActionBase {

		ParticleSystem particleSystem;

		public TriangleParticleAction(GameObject triangle, ParticleSystem particleSystem) : base (triangle) { 
			this.particleSystem = particleSystem;
		}

		public override void UndoAction() {
			if(particleSystem != null) {
				var emission = particleSystem.emission;
				emission.enabled = true;
			}
		}
	}
}
