/*
 * A cube variant that, on its first landing after being shot, switches to gravity, gives haptic
 * feedback, hides its trail and asks the level controller for an ad effect.
 */
using UnityEngine;

public class AdCubePrefab : CubePrefab {
	private void Awake() {
		rb = gameObject.GetComponent<Rigidbody>();
		texts = gameObject.GetComponentInChildren<TextsPrefab>();
		texts?.SetNumber(number);
		trail = gameObject.GetComponent<TrailRenderer>();
	}

	private void OnCollisionEnter(Collision collision) {
		if (moving) return;
		
		if (flying) {
			rb.useGravity = true;
			// Clearing flying here makes this branch run only once, on the first collision after
			// launch.
			flying = false;

			TapticsManagerCustom.Medium();
			
			trail.enabled = false;

			levelController.CreateAdEffect(this);
		}
	}
}
