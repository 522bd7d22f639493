/*
 * Gives derived UI objects a springy scale: BounceScale moves Size toward SizeDestination each
 * frame and applies it as a multiple of the starting scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI : MonoBehaviour {
    public float SizeBounce;
    public float SizeFrequency;
    protected float SizeDestination = 1;
    public float Size = 1;
    protected IEnumerator BounceScale() {
        float SizeDistance = 0;
        float SizeSpeed = 0;
        // The starting x scale is captured once and used for all three axes.
        float RealSize = transform.localScale.x;
        transform.localScale = new Vector3(Size * RealSize, Size * RealSize, Size * RealSize);
        while (true) {
            // Damped spring: speed gains the gap times SizeFrequency, then is multiplied by
            // SizeBounce. Gap 0.5, frequency 0.2, bounce 0.8 give speed 0.08. Size never drops
            // below 0.
            SizeDistance = (SizeDestination - Size) * SizeFrequency;
            SizeSpeed += SizeDistance;
            SizeSpeed *= SizeBounce;
            Size += SizeSpeed;
            if (Size <= 0) {
                Size = 0;
            }
            transform.localScale = new Vector3(Size * RealSize, Size * RealSize, Size * RealSize);
            yield return null;
        }
    }
}
