/*
 * Launches a rigidbody in one of two ways: with a raw impulse, or with a velocity solved so that
 * it arrives at a given point after a given time. The solved launch uses engine gravity vertically
 * and a custom sideways acceleration, which FixedUpdate applies until the flight time runs out or
 * a collision stops it.
 */
using UnityEngine;

[AddComponentMenu("Physics/Projectile")]
[RequireComponent(typeof(Rigidbody))]
public class Projectile : MonoBehaviour {
	public Rigidbody _rigidBody;
	protected float currentGravityX;
	protected float currentGravityZ;
	protected float timeToApplySideGravity;
	
	protected Rigidbody rigidbody {
		get {
			if(_rigidBody == null) _rigidBody = base.rigidbody;
			return _rigidBody;
		}
	}
	
	protected virtual void FixedUpdate() {
		if(timeToApplySideGravity > 0) {
			Vector3 lateralForce = Vector3.zero;
			lateralForce.x = currentGravityX;
			lateralForce.z = currentGravityZ;
			
			// VelocityChange ignores mass, and scaling by the step time turns the added velocity
			// into an acceleration of currentGravityX and currentGravityZ per second.
			rigidbody.AddForce(lateralForce * Time.deltaTime, ForceMode.VelocityChange);
			timeToApplySideGravity -= Time.deltaTime;
		}
	}
	
	public void Shoot( Vector3 force ) {
		rigidbody.velocity = Vector3.zero;
		rigidbody.AddForce(force, ForceMode.Impulse);
	}
	
	public void Shoot(Vector3 p_position, float p_time, float p_gravityX, float p_gravityZ) {
		rigidbody.velocity = Vector3.zero;
		/// Xf = Xi + velX * t + gravityY * t * t * 0.5;
		/// velX = (Xf - Xi - gravityY * t * t * 0.5 )/ t;
		Vector3 predictedVelocity = Vector3.zero;
		Vector3 pos = transform.position;
		
		// Example: going from x 0 to x 10 in 2 s with gravityX 1 gives (10 − 0 − 1·2·2·0.5)/2 = 4,
		// and indeed 4·2 + 0.5·1·4 = 10.
		predictedVelocity.x = (p_position.x - pos.x - (p_gravityX * p_time * p_time * 0.5f)) / p_time;
		predictedVelocity.z = (p_position.z - pos.z - (p_gravityZ * p_time * p_time * 0.5f)) / p_time;
		predictedVelocity.y = (p_position.y  - pos.y - (Physics.gravity.y * p_time * p_time * 0.5f)) / p_time;
		
		currentGravityX = p_gravityX;
		currentGravityZ = p_gravityZ;
		timeToApplySideGravity = p_time;
		rigidbody.velocity = predictedVelocity;
	}
	
	public Vector3 PredictedPosition( float time ) {
		Vector3 pos = transform.position;
		pos.x += rigidbody.velocity.x * time;
		pos.z += rigidbody.velocity.z * time;
		
		// Only vertical gravity is included here; the sideways acceleration that FixedUpdate adds
		// is left out of the estimate.
		pos.y += rigidbody.velocity.y * time + Physics.gravity.y * time * time * 0.5f;
		return pos;
	}
	
	public float TimeToReach(Vector3 p_position) {
		return XMath.XZDistance(p_position, transform.position)/XMath.XZPosition(rigidbody.velocity).magnitude;
	}
	
	protected virtual void OnCollisionEnter(Collision collision) {
		timeToApplySideGravity = -1;
	}
	
}
