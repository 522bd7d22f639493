/*
 * Keeps one music player alive across scene loads and switches the mixer to the replay snapshot
 * during replay or rewind. It chooses between the menu theme and the game tracks and reports the
 * track number to the song display.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MusicControl : MonoBehaviour
{
	public AudioClip MenuTheme;
	public AudioClip[] GameMusics;
	public AudioClip Buzzer;
	[HideInInspector]
	public AudioSource Music;
	public AudioMixerGroup MixerMaster;
	public AudioMixerGroup MixerFX;
	public AudioMixerGroup MixerMusic; 
	public AudioMixerSnapshot Default;
	public AudioMixerSnapshot Replay;
	private int MusicIndex;
	public static MusicControl Control;

	void Awake()
	{
		// The first instance survives scene loads; later copies destroy themselves.
		if (Control == null)
		{
			DontDestroyOnLoad(gameObject);
			Control = this;
		}
		else if (Control != this)
		{
			Destroy(gameObject);
		}
		Music = gameObject.AddComponent<AudioSource>();
		Music.outputAudioMixerGroup = MixerMusic;
		Music.loop = true;
	} 

	void Update() {
		
		if (ReplayMode.ReplayControl.Replay || ReplayMode.ReplayControl.Rewind)
		{
			Replay.TransitionTo(0);
		}
		else
		{
			Default.TransitionTo(0);
		} 
	}

	public void PlayMusic()
	{
		// The displayed number is the index plus one; 0 means the menu theme.
		MusicIndex = Random.Range(0 , GameMusics.Length);
		if (GameControl.Control.Playing)
		{
			Music.clip = GameMusics[MusicIndex];
			GameControl.Control.SongDisplay.ChangeMusic(MusicIndex + 1);
		}
		else
		{
			Music.clip = MenuTheme;
			GameControl.Control.SongDisplay.ChangeMusic(0);
		}
		Music.Play();
	}

	public void ChangeMusic()
	{
		if (GameControl.Control.Playing)
		{
			// Steps to the next game track with wraparound; outside play the current clip
			// restarts.
			MusicIndex = (MusicIndex + 1) == GameMusics.Length ? 0 : MusicIndex + 1;
			Music.clip = GameMusics[MusicIndex];
			GameControl.Control.SongDisplay.ChangeMusic(MusicIndex + 1);
		}	
		Music.Play(); 
	}
}
