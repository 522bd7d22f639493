/*
 * Tracks the ball's team side and tint, pushes it during sudden death, plays hit sounds and
 * records its position and velocity each frame for rewind. TagBall lowers drag and, every frame
 * while sudden death lasts, adds a force along the line from the origin plus a sideways swirl
 * signed by TeamSide, while hits from a Thumb shift that side. The two record lists stay parallel,
 * one entry per Record call, so one frame index reads both.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BallScript : MonoBehaviour, IRewindalble<int> {

	private Rigidbody2D BallRb;
	public SpriteRenderer BallSpriteRenderer;

	int TeamSideLimit = 1;
	int teamSide;
	[HideInInspector]
	public int TeamSide {
		get {
			return teamSide; 
		} set { 
			// 3 stores 1 and -3 stores -1; the color below depends only on the sign of the raw
			// value.
			teamSide = Mathf.Abs(value) > TeamSideLimit ? Mathf.RoundToInt(TeamSideLimit * Mathf.Sign(value)) : value;
			if(value == 0) {
				BallSpriteRenderer.color = Color.white;
			} else {
				BallSpriteRenderer.color = GameControl.Control.PlayerColors [value > 0 ? 1 : 0];
			}
		}
	}

	AudioSource Noize;
	public AudioClip[] BallSounds;

	bool TeamBall;

	List<Vector3> BallPosition;
	List<Vector2> BallVelocity;

	void Awake() { 
		Noize = gameObject.AddComponent<AudioSource>();
		Noize.outputAudioMixerGroup = MusicControl.Control.MixerFX;

		BallPosition = new List<Vector3>();
		BallVelocity = new List<Vector2>();

		BallRb = gameObject.GetComponent<Rigidbody2D>();
		GameControl.Control.AllRBs.Add(gameObject.GetComponent<Rigidbody2D>());
	}

	public void MoveBall(Vector3 position, bool stopMoving) {
		TeamSide = 0;
		BallSpriteRenderer.color = Color.white;

		transform.position = position;
		if (stopMoving) BallRb.velocity = Vector2.zero;
	}

	public IEnumerator TagBall() {
		float dragTemp = BallRb.drag;
		BallRb.drag = 1f;
		TeamBall = true;

		while (GameControl.Control.SuddenDeath) {
			// The radial strength grows by 18 for each unit closer than radius 8; the swirl is the
			// position turned 90 degrees times TeamSide, so a neutral ball gets none.
			BallRb.AddForce((Vector2)transform.position.normalized * (GameControl.Control.Grav + (8f - ((Vector2)transform.position).magnitude) * 18f) + new Vector2(- transform.position.y, transform.position.x) * TeamSide);
			yield return null;
		}

		TeamBall = false;
		BallRb.drag = dragTemp;
	}

	void OnCollisionEnter2D(Collision2D Col) {
		Thumb THUMB = Col.transform.root.gameObject.GetComponent<Thumb>();
		// Hits count only while tagged: player numbers above 1 push the side up, others push it
		// down, within the clamp.
		if (THUMB != null && TeamBall) TeamSide += THUMB.Infos.PlayerNbr > 1 ? 1 : -1;

		// Volume goes from 0 at speed 5 to its 1.5 cap at speed 7, and nothing plays during replay
		// or rewind.
		if (Col.relativeVelocity.magnitude > 5 && !ReplayMode.ReplayControl.Replay && !ReplayMode.ReplayControl.Rewind) {
			Noize.pitch = Random.Range(0.75f, 1.25f);
			Noize.PlayOneShot(BallSounds[Random.Range(0, BallSounds.Length)],  Mathf.Clamp01((Col.relativeVelocity.magnitude - 5f) * 0.5f) * 1.5f);
		}
	}

	public void Record() {
		BallPosition.Add(transform.position);
		BallVelocity.Add(BallRb.velocity);
	}

	public void ClearRecord() {
		BallPosition.Clear();
		BallVelocity.Clear();
	}

	public void PlayRecorded(int FrameToPlay) {
		transform.position = BallPosition[FrameToPlay];
		BallRb.velocity = BallVelocity[FrameToPlay];
		
	}

	public void EraseRecorded(int FrameToErase) {
		BallPosition.RemoveAt(FrameToErase);
		BallVelocity.RemoveAt(FrameToErase);
	}
}
