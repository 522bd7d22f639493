/*
 * Eases the main camera toward a target position and orthographic size, slides two border objects
 * in or out as the zoom changes, and shakes the camera. Each setter stops and restarts its own
 * coroutine by name, so a new target replaces the running ease instead of stacking a second one.
 * Shake offsets are applied as deltas and stored each frame, so rewind can replay them through the
 * same setter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraMove : MonoBehaviour, IRewindalble<int> {

	public float SmoothingMove = 10f;
	public float SmoothingZoom = 10f;

	public Transform TopBorder;
	public Transform BottomBorder;
	bool isMoving;
	[Range(0,1)]
	float BorderPos;

	bool borders;
	[HideInInspector]
	public bool Borders {
		get {
			return borders;
		} set { 
			borders = value;
			StopCoroutine("PuttingBorders");
			StartCoroutine("PuttingBorders");
		}
	}

	Vector3 position;
	[HideInInspector]
	public Vector3 Position {
		get {
			return position;
		} set { 
			// Z is forced to -10 whatever z the caller passes.
			position = new Vector3(value.x, value.y, -10f);
			StopCoroutine("Moving");
			StartCoroutine("Moving");
		}
	}

	float zoom;
	[HideInInspector]
	public float Zoom {
		get {
			return zoom;
		} set { 
			zoom = value;
			StopCoroutine("Zooming");
			StartCoroutine("Zooming");
		}
	}


	List<Vector2> CamShake;
	Vector2 shake;
	Vector2 Shake {
		get {
			return shake;
		} set { 
			// Only the change from the last offset moves the camera, so it comes back when the offset
			// does; during rewind the offset only gets stored.
			if (! ReplayMode.ReplayControl.Rewind) transform.position += (Vector3)(value - shake); 
			shake = value;
		}
	}

	float InitOrthoSize;

	void Awake() {
		InitOrthoSize = Camera.main.orthographicSize;
		Position = transform.position;
		Zoom = Camera.main.orthographicSize;

		CamShake = new List<Vector2>();
	}

	public IEnumerator Moving() {
		isMoving = true;

		// Lerping by SmoothingMove times deltaTime closes a fixed share of the gap each frame,
		// about a sixth at 10 and 60 fps; the last 0.1 is snapped.
		while (Vector2.Distance(transform.position, Position) > 0.1f) {
			transform.position = Vector3.Lerp(transform.position, Position, SmoothingMove * Time.deltaTime);
			yield return null;
		}

		isMoving = false;
		transform.position = Position;
	}

	public IEnumerator Zooming() {
		while (Mathf.Abs(Camera.main.orthographicSize - Zoom) > 0.1f) {
			Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, Zoom, SmoothingZoom * Time.deltaTime);
			yield return null;
		}

		Camera.main.orthographicSize = Zoom;
	}

	public IEnumerator PuttingBorders() {
		while (true) {
			if (Borders) {
				// BorderPos eases toward 1 by a tenth of the remaining gap per frame: 0, then 0.1,
				// then 0.19; the loop never ends, so the setter's restart is what replaces it.
				BorderPos += (1 - BorderPos) * 0.1f;
				// At the start size with BorderPos 1 the offset is 2, so each border moves from 2
				// units beyond the view edge to the edge itself; zooming out scales that distance.
				float BorderOffset = Camera.main.orthographicSize / InitOrthoSize * 2f * BorderPos;

				BottomBorder.transform.localPosition = new Vector3(BottomBorder.transform.localPosition.x, - (Camera.main.orthographicSize + 2) + BorderOffset, BottomBorder.transform.localPosition.z);
				TopBorder.transform.localPosition = new Vector3(TopBorder.transform.localPosition.x, (Camera.main.orthographicSize + 2) - BorderOffset, TopBorder.transform.localPosition.z);
			} else {
				BorderPos -= BorderPos * 0.1f;
				float BorderOffset = Camera.main.orthographicSize / InitOrthoSize * 2f * BorderPos;

				BottomBorder.transform.localPosition = new Vector3(BottomBorder.transform.localPosition.x, - (Camera.main.orthographicSize + 2) + BorderOffset, BottomBorder.transform.localPosition.z);
				TopBorder.transform.localPosition = new Vector3(TopBorder.transform.localPosition.x, (Camera.main.orthographicSize + 2) - BorderOffset, TopBorder.transform.localPosition.z);
			}

			yield return null;
		}
	}

	public IEnumerator Shack(float power) {
		int i = 0;
		float t = 30f;

		while (i < t) {
			// Amplitude falls linearly from power toward power/30 over 30 frames, and the signs
			// cycle through four corners: i=0 gives (-a,-a), 1 gives (a,-a), 2 gives (-a,a), 3
			// gives (a,a).
			float randomOffset = (t - i) / t * power;
			Shake = new Vector2(randomOffset * (i % 2 == 1? 1 : -1), randomOffset * (i % 4 > 1? 1 : -1));	

			i ++;
			yield return null;
		}
		// Zeroing goes through the setter, which takes back the last offset.
		Shake = Vector2.zero;
	}


	public void Record() {
		CamShake.Add(Shake);
	}

	public void ClearRecord() {
		CamShake.Clear();
	}
	
	public void PlayRecorded(int FrameToPlay) {
		Shake = CamShake[FrameToPlay];
	}

	public void EraseRecorded(int FrameToErase) {
		CamShake.RemoveAt(FrameToErase);
	}
}
