/*
 * Counts a match timer down by whole seconds, shows it as minutes, tens and units, and calls
 * TimerAsEnded once it reaches zero. Ticks are skipped while GameControl reports a goal, and
 * during play the last five seconds turn red, shrink the display and beep unless a replay runs.
 * The value is stored each frame, so rewind sets it back through the same setter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Chrono : UI, IRewindalble<int> {

	public Text Units;
	public Text Decades;
	public Text Minutes;
	public Text Commas;

	public AudioClip Beep;
	public AudioClip EndBeep;
	[HideInInspector]
	public AudioSource ChronoNoize;

	public AudioClip[] CountDowns;

	bool TimerIsGoing;
	public delegate void TimerAction();
	TimerAction timerAsEnded;
	public TimerAction TimerAsEnded {
		get {
			return timerAsEnded;
		} set { 
			timerAsEnded = value;
		}
	}

	int chronoTime;
	[HideInInspector]
	public int ChronoTime {
		get {
			return chronoTime;
		} set { 
			chronoTime = value < 0 ? 0 : value;
			DisplayScore(value);
		}
	}

	List<int> CurrentTime;

	void Awake() {
		StartCoroutine(BounceScale());
		ChronoNoize = gameObject.AddComponent<AudioSource>();
		ChronoNoize.outputAudioMixerGroup = MusicControl.Control.MixerFX;
		CurrentTime = new List<int>();
	}

	public void CountDown() {
		ChronoNoize.pitch = 1;
		ChronoNoize.PlayOneShot(CountDowns[Random.Range(0, CountDowns.Length)]);
	}

	public IEnumerator TestTime() {
		TimerIsGoing = true;
		while(ChronoTime > 0) {
			yield return new WaitForSeconds(1f);
			// The wait still runs when no tick happens, so the clock pauses a second at a time
			// while a goal is pending.
			if (! GameControl.Control.Scored) ChronoTime --;
			yield return null;
		}
		TimerIsGoing = false;
		if (TimerAsEnded!=null) TimerAsEnded();
	}

	void DisplayScore(int time) {
		Units.text = (ChronoTime % 10).ToString();
		// Integer division: 125 seconds gives units 5, tens (125%60)/10 = 0 and minutes 2, shown
		// as 2:05.
		Decades.text = (Mathf.FloorToInt((ChronoTime % 60) / 10)).ToString();
		Minutes.text = (Mathf.FloorToInt(ChronoTime / 60)).ToString();
		if (time <= 5 && GameControl.Control.Playing) {
			Units.color = Color.red;
			Decades.color = Color.red;
			Minutes.color = Color.red;
			Commas.color = Color.red;

			if (! ReplayMode.ReplayControl.Replay) {
				// At 5 seconds the size is 1, pitch 1.625 and volume 1; at 0 the size is 0.5,
				// pitch 1.875, volume 2, and the end beep also plays.
				Size = 0.5f + time / 10f;
				ChronoNoize.pitch = 0.875f + (1 - time / 20f);
				ChronoNoize.PlayOneShot(Beep, 1f + (1 - time / 5f));
				if (time == 0) ChronoNoize.PlayOneShot(EndBeep,1.5f);
			}
		} else {
			Units.color = Color.white;
			Decades.color = Color.white;
			Minutes.color = Color.white;
			Commas.color = Color.white;
		}
	}

	public void Record() {
		CurrentTime.Add(ChronoTime);
	}

	public void ClearRecord() {
		CurrentTime.Clear();
	}
	
	public void PlayRecorded(int FrameToPlay) {
		ChronoTime = CurrentTime[FrameToPlay];
	}

	public void EraseRecorded(int FrameToErase) {
		CurrentTime.RemoveAt(FrameToErase);
	}
}
