/*
 * Moves a background prop to depth 5 and spins it with a torque set by its new heading.
 */
using UnityEngine;

public class BackGroundProps : MonoBehaviour {

	public Vector2 Direction;
	protected float Dot;
	protected float Dot90;
	protected float FinalDot;

	protected Rigidbody2D RB;

	void Awake() {
		RB = gameObject.GetComponent<Rigidbody2D>();
	}

	public virtual void Relocate(Vector3 position, Vector2 direction) {
		position.z = 5f;
		transform.position = position;
		Direction = direction;
		
		Dot = Vector2.Dot(transform.up, Direction);
		Dot90 = Vector2.Dot(transform.right, Direction);
		// Heading along right: Dot is 0, so FinalDot is -(1+1)*0.5 = -1 and the torque is +10.
		FinalDot = Dot > 0 ? (Dot90 + 1) * 0.5f : - (Dot90 + 1) * 0.5f;
		RB.AddTorque(-FinalDot * 10f);
	}
}
