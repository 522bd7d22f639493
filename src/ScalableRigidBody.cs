/*
 * Animates an object's scale toward SizeDestination with a damped spring and, while the object
 * grows, pushes apart the bodies it touches. Setting SizeDestination starts RigidBodyScale unless
 * one is already running, in which case the running one simply aims for the new value. The
 * collision callbacks collect contact points and bodies, and the coroutine uses and then clears
 * them once per physics step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScalableRigidBody : MonoBehaviour
{
	private float sizeDestination;
	public float Size = 1;
	public float SizeBounce;
	public float SizeFrequency;
	public float SizeDestination
	{
		get
		{
			return sizeDestination;
		}
		set
		{
			sizeDestination = value;
			if (!Sizing) 
			{
				StartCoroutine (RigidBodyScale ());
			}
		}
	}
	public bool ActifScaling = true;

	private Rigidbody2D RB;
	private bool Sizing;
	private float InitSize;
	private List <Vector2> ContactsPos;
	private List <Rigidbody2D> ContactsRB;


	void Awake () 
	{
		RB = gameObject.GetComponent<Rigidbody2D> ();

		if (RB == null) 
		{
			// Without a Rigidbody2D the component removes itself, because the force code needs RB.
			Destroy (this);
		}

		InitSize = transform.localScale.x;

		ContactsPos = new List<Vector2>();
		ContactsRB = new List<Rigidbody2D>();
	}

	void Update ()
	{
		if (Input.GetKeyUp (KeyCode.A)) 
		{
			// Pressing A toggles the target between 2 and 1; any other target goes to 2.
			SizeDestination = SizeDestination == 2 ? 1 : 2;
		}
	}
     
	#region Routines
	protected IEnumerator RigidBodyScale()
	{
		Sizing = true;

		ContactsRB.Clear ();
		ContactsPos.Clear();

		float SizeDistance = 0f;
		float SizeSpeed = 0f;

		transform.localScale = new Vector3 (Size * InitSize, Size * InitSize, Size * InitSize);
		// Spring step: SizeFrequency scales the pull toward the target and SizeBounce damps the
		// speed. With Size 1, target 2, frequency 0.1 and bounce 0.8, the first step gives speed
		// 0.08 and Size 1.08. The loop ends once Size is within 0.1 of the target, and the scale
		// then snaps to it.
		while (Mathf.Abs (Size - SizeDestination) > 0.1f) 
		{
			SizeDistance = (SizeDestination - Size) * SizeFrequency;

			SizeSpeed += SizeDistance;
			SizeSpeed *= SizeBounce;

			Size += SizeSpeed;

			if (Size <= 0) {
				Size = 0;
			}
			transform.localScale = new Vector3 (Size * InitSize, Size * InitSize, Size * InitSize);

			// Only while growing, each touching body is pushed away from this body's centre and
			// this body gets the sum of the opposite pushes; a wall without a body only pushes back.
			if (SizeSpeed > 0 && ActifScaling) 
			{
				Vector2 ForceToApply = Vector2.zero;

				for (int i = 0; i < ContactsPos.Count; ++i) 
				{
					Vector2 ScaleForce = (RB.position - ContactsPos [i]).normalized * (1 + SizeSpeed) * RB.mass * 50;
					if (ContactsRB [i] != null) ContactsRB [i].AddForce (-ScaleForce);

					ForceToApply += ScaleForce;
				}

				RB.AddForce (ForceToApply);
			}

			ContactsRB.Clear ();
			ContactsPos.Clear();

			yield return new WaitForFixedUpdate ();
		}
		transform.localScale = new Vector3 (SizeDestination * InitSize, SizeDestination * InitSize, SizeDestination * InitSize);
		Sizing = false;
	}
	#endregion

	void OnCollisionEnter2D(Collision2D coll)
	{
		// Only the first contact point of each collision is stored, paired by index with its body.
		ContactsPos.Add (coll.contacts[0].point);
		ContactsRB.Add (coll.rigidbody );
	}

	void OnCollisionStay2D(Collision2D coll)
	{
		ContactsPos.Add (coll.contacts[0].point);
		ContactsRB.Add (coll.rigidbody);
	}	
}
