/*
 * Holds only an enum naming player sound kinds: crouch, jump and win.
 */
using UnityEngine;

public class NoizeControl : MonoBehaviour
{
	public enum PlayerSoundsType { Crouch = 0, Jump, Win}
}
