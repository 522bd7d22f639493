/*
 * Starts a Menu button: sets it up, then runs its bounce and input coroutines.
 */
using UnityEngine;
using UnityEngine.UI;

public class CenterButton : Menu {

	void Start() {
		InitializeButton();
		StartCoroutine(BounceScale());
		StartCoroutine(TestInput());
	}
}
