// Plain stand-in of the Unity engine, written from the calls of the game's scripts: the devices, which
// the host feeds, game time, the application and the screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None, A, D, H, K, L, M, N, O, S, T, Z, Space, Return, Escape, UpArrow, DownArrow, RightArrow, LeftArrow, Alpha1, Alpha2, Alpha3, Alpha4 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public class Gyroscope
	{
		public bool enabled;
	}

	/// <summary>
	/// What the devices hold now; a key or button is down or up only in the frame after its change.
	/// </summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), wasHeld = new HashSet<KeyCode>();
		static bool mouseHeld, mouseWasHeld;

		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches { get; private set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Gyroscope gyro { get; } = new Gyroscope();
		public static bool anyKey { get { return held.Count > 0 || mouseHeld; } }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !wasHeld.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && wasHeld.Contains(key); }
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseHeld && !mouseWasHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseHeld && mouseWasHeld; }

		public static void SetKey(KeyCode key, bool down)
		{
			if (down) held.Add(key);
			else held.Remove(key);
		}
		public static void SetMouse(Vector2 position, bool down)
		{
			mousePosition = position;
			mouseHeld = down;
		}
		public static void SetTouches(params Touch[] now) { touches = now; }

		internal static void EndFrame()
		{
			wasHeld.Clear();
			wasHeld.UnionWith(held);
			mouseWasHeld = mouseHeld;
		}
		internal static void Clear()
		{
			held.Clear();
			EndFrame();
			SetMouse(Vector2.zero, false);
			SetTouches();
		}
	}

	/// <summary>Game time, which the frame loop moves on 1/60 s a frame; never the wall clock.</summary>
	public static class Time
	{
		public static float time { get { return Engine.frame * Engine.FrameTime; } }
		public static float deltaTime { get { return Engine.FrameTime; } }
	}

	public static class Application
	{
		public static int targetFrameRate;
		public static void Quit()
		{
			Console.WriteLine("quit");
			Engine.Quitting = true;
		}
		// There is no browser here: the address is printed.
		public static void OpenURL(string url) { Console.WriteLine("open " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Screen
	{
		public static int width { get { return 1600; } }
		public static int height { get { return 900; } }
		/// <summary>What the last frame drew to the screen.</summary>
		public static RenderTexture image { get; internal set; }
	}
}
