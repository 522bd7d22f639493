// Plain stand-in of the Unity engine, written from the calls of the game's scripts: an audio device
// that makes no sound. What starts playing is printed; the mixer keeps its levels and snapshot.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1;
		public bool loop;
		public AudioMixerGroup outputAudioMixerGroup;
		public float time;
		bool playing;

		public void Play()
		{
			playing = clip != null;
			time = 0;
			if (playing) Console.WriteLine("play " + clip.name);
		}
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip clip, float volume = 1)
		{
			if (clip != null) Console.WriteLine("play " + clip.name);
		}

		// The clip's time moves with game time times pitch; played backwards it stops at 0.
		internal static void Advance(float seconds)
		{
			foreach (AudioSource s in Object.FindObjectsOfType<AudioSource>().Where(s => s.playing))
			{
				s.time = Math.Max(0, s.time + seconds * s.pitch);
				if (s.time >= s.clip.length)
				{
					s.playing = s.loop;
					s.time = s.loop ? s.time - s.clip.length : s.clip.length;
				}
			}
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> levels = new Dictionary<string, float>();
		/// <summary>The snapshot in force.</summary>
		public AudioMixerSnapshot snapshot;

		public bool SetFloat(string name, float value)
		{
			levels[name] = value;
			return true;
		}
		public bool GetFloat(string name, out float value) { return levels.TryGetValue(name, out value); }
	}

	public class AudioMixerGroup : Object
	{
		public AudioMixer audioMixer;
	}

	public class AudioMixerSnapshot : Object
	{
		public AudioMixer audioMixer;
		public void TransitionTo(float timeToReach) { audioMixer.snapshot = this; }
	}
}
