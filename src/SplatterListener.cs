/*
 * Turns each particle collision of this object's particle system into a splatter decal in this
 * listener's color.
 */
using System.Collections.Generic;
using UnityEngine;

public class SplatterListener : MonoBehaviour
{
	private ParticleSystem explosionParticles;
	private List<ParticleCollisionEvent> collisionEvents;
	
	public Color color;
	
	private void Start() {
		explosionParticles = GetComponent<ParticleSystem>();
		collisionEvents = new List<ParticleCollisionEvent>();
	}
	private void Update() {
	}
	
	void OnParticleCollision(GameObject other) {
		explosionParticles.GetCollisionEvents(other, collisionEvents);
	
		for (int i = 0; i < collisionEvents.Count; i++) {
			// Events whose intersection is exactly the origin are skipped and add no decal.
			if (collisionEvents[i].intersection == Vector3.zero) continue;
			
			SplatterParticlesPool.instance.AddParticle(collisionEvents[i], color);
		}
	}
}
