using UnityEngine;

public class CollisionControl : MonoBehaviour {

	public Thumb Parent;

	void Awake() {
		Parent = transform.root.gameObject.GetComponent<Thumb>();
	}

	void OnCollisionEnter2D(Collision2D Col) {
		// Hits between parts of the same root object are ignored.
		if (Col.transform.root.gameObject != transform.root.gameObject) {
			// The impact is scaled by the mass ratio, so a heavy part hitting a light body reports
			// more than the reverse; a wall without a body counts its speed alone.
			float Impact = Col.relativeVelocity.magnitude * (Col.rigidbody == null ? 1 : gameObject.GetComponent<Rigidbody2D>().mass / Col.rigidbody.mass);
			Parent.GetCollision(gameObject.name, Col.transform.gameObject, Impact);
		}
	}
}
