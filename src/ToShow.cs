/*
 * Animates a UI element using the spring scale from UI: Awake starts BounceScale, a per-frame spin
 * when RotationSpeed is non-zero, and a repeating pulse when PulseSize is non-zero and
 * PulseFrequency is at least 0.1 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ToShow : UI{

    public float RotationSpeed;
    public float PulseSize;
    public float PulseFrequency;


    void Awake() {
        StartCoroutine(BounceScale());
        if (RotationSpeed != 0) {
            StartCoroutine(Rotate());
        }
        if (PulseSize != 0 && PulseFrequency >= 0.1f) {
            StartCoroutine(Pulse());
        }
    }
    IEnumerator Pulse() {
        // The first pulse holds 0.2 s, later ones 0.1 s every PulseFrequency seconds; each only
        // sets the target that BounceScale springs toward.
        SizeDestination = PulseSize;
        yield return new WaitForSeconds(0.2f);
        SizeDestination = 1;

        while (true) {
            yield return new WaitForSeconds(PulseFrequency);
            SizeDestination = PulseSize;
            yield return new WaitForSeconds(0.1f);
            SizeDestination = 1;
            yield return null;
        }
    }
    IEnumerator Rotate() {
        while (true) {
            // Turns by RotationSpeed degrees each frame, so speed depends on frame rate.
            transform.Rotate(Vector3.forward * RotationSpeed);
            yield return null;
        }
    }
}
