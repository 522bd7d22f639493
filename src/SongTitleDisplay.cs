/*
 * Slides a song title sprite up from below the camera's bottom edge when ChangeMusic is called or
 * the mouse hovers near it, and slides it back down after ShowDuration. During a replay the sprite
 * retracts. It also turns the GoThrough menu by one degree every frame.
 */
using System.Collections;
using UnityEngine;

public class SongTitleDisplay : MonoBehaviour
{
	public Menu GoThrough;
	private float SongPos;

	public Sprite[] SongSprites;
	public float LastSongCallTime;
	public float ShowDuration = 2.5f;

	public SpriteRenderer SR;

	void Start()
	{
		StartCoroutine (Poping ());

		SR = gameObject.GetComponent<SpriteRenderer> ();
	}

	public void ChangeMusic(int S)
	{
		LastSongCallTime = Time.time;

		SR.sprite = SongSprites [S];
	}
	#region IEnumerator
	private IEnumerator Poping()
	{
		while (true) 
		{
			if (!ReplayMode.ReplayControl.Replay && Time.time < LastSongCallTime + ShowDuration || (!ReplayMode.ReplayControl.Replay && (Camera.main.ScreenToWorldPoint (Input.mousePosition).y < transform.position.y + 4 && Mathf.Abs (Camera.main.ScreenToWorldPoint (Input.mousePosition).x - transform.position.x) < 4)))
			{
				// SongPos eases 10% of the way toward 1 or toward 0 each frame and lifts the
				// sprite by up to 2 units.
				SongPos += (1f - SongPos) * 0.1f;
			} else 
			{
				SongPos -= SongPos * 0.1f;
			}

			GoThrough.transform.Rotate (new Vector3 (0f, 0f, 1));

			float SongOffset = 2 * SongPos;
			transform.localPosition = new Vector3 (transform.localPosition.x, -(Camera.main.orthographicSize + 2) + SongOffset, transform.localPosition.z );

			yield return null;
		}
	}
	#endregion
}
