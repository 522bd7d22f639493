/*
 * Singleton that records, once per frame, every IRewindalble<int> component on objects not tagged
 * NoRecord, and later rewinds or replays those recordings. Recording samples only while Replay is
 * false and advances Frame (the playhead) and NBRFrame (the recorded length) together. Rewinding
 * steps Frame back several frames per tick and then either erases the rewound frames or hands over
 * to Replaying, which plays forward to NBRFrame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ReplayMode : MonoBehaviour 
{
	public static ReplayMode ReplayControl;

	public int Frame;
	public int RewindSpeed = 3;
	private int NBRFrame;
	private bool replay;
	public bool Replay
	{
		get
		{
			return replay;
		}
		set
		{
			replay = value;

			GameControl.Control.Cam.Borders = value;
		}
	}
	public bool Rewind;
	public bool IsRecording;
	private int rewindspeed;

	private GameObject[] AllGameObjects;
	private IRewindalble<int>[] RewindableScripts;
	private List<IRewindalble<int>> AllRewindable;

	void Awake()
	{
		if (ReplayControl == null)
		{
			DontDestroyOnLoad(gameObject);
			ReplayControl = this;
		}
		else if (ReplayControl != this)
		{
			Destroy(gameObject);    
		}
			

		rewindspeed = RewindSpeed;
	}

	#region Routines
	public IEnumerator Recording()
	{
		// The short wait lets scene objects exist before FindAllRewindable takes its snapshot;
		// objects created later are only picked up if FindAllRewindable runs again.
		yield return new WaitForSeconds (0.1f);

		FindAllRewindable ();

		IsRecording = true;

		while (IsRecording)
		{
			if (!Replay)
			{
				Record ();

				Frame++;
				NBRFrame++;
			}

			yield return null;
		}			
	}

	public IEnumerator Rewinding(bool TilTheBeginning, int FramesToGoBack, bool Destruct)
	{
		Replay = true;

		Rewind = true;

		int RewindTime;
		// RewindTime is the frame to stop at: 100 recorded frames with 30 to go back give 70,
		// while going back further than recorded, or to the beginning, gives 0.
		if (NBRFrame >= FramesToGoBack && !TilTheBeginning) 
		{
			RewindTime = NBRFrame - FramesToGoBack;
		} else 
			RewindTime = 0;

		MusicControl.Control.Music.pitch = -2;

		GameControl.Control.DisplaySc.AddSpriteToQueue (GameControl.Control.InfosToDisplay [8], 0.2f);

		while (Frame > RewindTime)
		{
			GameControl.Control.DisplaySc.AddSpriteToQueue (GameControl.Control.InfosToDisplay [8], Time.deltaTime);

			// With negative pitch the music plays backward, so when it reaches the start it jumps
			// to the clip's end and keeps playing.
			if(MusicControl.Control.Music.time == 0)
			{
				MusicControl.Control.Music.time = MusicControl.Control.Music.clip.length;
			}
			// Clamps the last step so Frame lands on RewindTime instead of going past it, e.g. Frame 2
			// with speed 3 and RewindTime 0 steps by 2.
			if (Frame - RewindTime < RewindSpeed) 
			{
				rewindspeed = Frame - RewindTime;
			}
			Frame -= rewindspeed;

			PlayRecorded (Frame);

			// A destructive rewind erases the skipped frames from the highest down, so Frame 70
			// after a step of 3 erases 72, 71 and 70, and the remaining list indices stay valid.
			for (int i = rewindspeed; i > 0; i--) 
			{
				if (Destruct) 
				{
					NBRFrame--;
					EraseRecorded (Frame + i - 1);
				}
			}
			yield return null;
		}

		MusicControl.Control.Music.pitch = 1;

		rewindspeed = RewindSpeed;

		if (Destruct) 
		{
			Replay = false;
		} 
		else 
			StartCoroutine(Replaying(Frame));

		Rewind = false;
	}

	public IEnumerator Replaying(int StartReplayingFrame)
	{
		Replay = true;

		Frame = StartReplayingFrame;

		GameControl.Control.DisplaySc.AddSpriteToQueue (GameControl.Control.InfosToDisplay [9], 0.2f);
		while (Frame < NBRFrame) 
		{
			GameControl.Control.DisplaySc.AddSpriteToQueue (GameControl.Control.InfosToDisplay [9], Time.deltaTime);

			PlayRecorded (Frame);

			Frame++;

			// Holding any key fills the circular loader by 3 per frame; at 100 the last frame is
			// shown and the loop ends.
			if(Skip())
			{
				PlayRecorded (NBRFrame - 1);
				Frame = NBRFrame;
			}

			yield return null;
		}

		GameControl.Control.CircularLoad.Pourcent = 0;
		Replay = false;
	}

	private bool Skip()
	{
		if (Input.anyKey) 
		{
			GameControl.Control.CircularLoad.Pourcent += 3;
		} 
		else 
			GameControl.Control.CircularLoad.Pourcent -= 3;

		return GameControl.Control.CircularLoad.Pourcent >= 100 ? true : false;
	}
	#endregion

	#region Sub Routines

	private void Record()
	{
		foreach (IRewindalble<int> rew in AllRewindable)
			rew.Record ();
	}

	public void ClearRecord()
	{
		foreach (IRewindalble<int> rew in AllRewindable)
			rew.ClearRecord ();

		Frame = 0;
		NBRFrame = 0;
	}

	public void PlayRecorded(int FrameToPlay)
	{
		foreach (IRewindalble<int> rew in AllRewindable)
			rew.PlayRecorded (FrameToPlay);
	}

	private void EraseRecorded(int FrameToErase)
	{
		foreach (IRewindalble<int> rew in AllRewindable)
			rew.EraseRecorded (FrameToErase);
	}

	public void FindAllRewindable()
	{
		AllGameObjects = FindObjectsOfType<GameObject> ();

		AllRewindable = new List<IRewindalble<int>>();

		foreach (GameObject Go in AllGameObjects) 
		{
			// Every component gathered here is indexed by the same frame number, so each one has
			// to add exactly one entry per Record call.
			if(Go.tag != "NoRecord")
			{
				RewindableScripts = Go.GetComponents<IRewindalble<int>>();
			}
			else
				continue;

			if (RewindableScripts.Length >= 1) 
			{
				foreach (IRewindalble<int> Rw in RewindableScripts) 
				{
					AllRewindable.Add (Rw);
				}
			}
		}
	}
	#endregion
}
