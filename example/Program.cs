using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Loads the scene, then reads the devices from standard input, one command a line, and runs frames
// between them. Sounds played, addresses opened and Quit are printed as they happen.
Scene.Load();
Console.WriteLine("commands: press KEY, release KEY, click X Y, touch X Y, wait S, show");
string line;
while (!Engine.Quitting && (line = Console.ReadLine()) != null)
{
	string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	switch (words.FirstOrDefault())
	{
		case "press":
		case "release":
			if (!Enum.GetNames<KeyCode>().Contains(words[1], StringComparer.OrdinalIgnoreCase))
			{
				Console.WriteLine("unknown key: " + words[1]);
				break;
			}
			Input.SetKey(Enum.Parse<KeyCode>(words[1], true), words[0] == "press");
			Engine.Frame();
			break;
		case "click":
			Input.SetMouse(Pixel(words), true);
			Engine.Frame();
			Input.SetMouse(Pixel(words), false);
			Engine.Frame();
			break;
		case "touch":
			Input.SetTouches(new Touch { position = Pixel(words), phase = TouchPhase.Began });
			Engine.Frame();
			Input.SetTouches(new Touch { position = Pixel(words), phase = TouchPhase.Ended });
			Engine.Frame();
			Input.SetTouches();
			break;
		case "wait":
			Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
			break;
		case "show":
			Show();
			break;
		case null:
			break;
		default:
			Console.WriteLine("unknown command: " + line);
			break;
	}
}

static Vector2 Pixel(string[] words)
{
	return new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
}

// The screen as text: what the camera sees, the music and mixer, and where each button can be clicked.
static void Show()
{
	Camera cam = Camera.main;
	Console.WriteLine($"time {Time.time:F2} s, camera at {(Vector2)cam.transform.position}, size {cam.orthographicSize:F2}");
	foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
	{
		Vector3 pixel = cam.WorldToScreenPoint(go.transform.position);
		float margin = Screen.height / cam.orthographicSize / 4;
		if (pixel.x < -margin || pixel.x > Screen.width + margin || pixel.y < -margin || pixel.y > Screen.height + margin || go.transform.lossyScale.x < 0.01f) continue;
		SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
		Text text = go.GetComponent<Text>();
		LineRenderer line = go.GetComponent<LineRenderer>();
		MeshFilter mesh = go.GetComponent<MeshFilter>();
		Menu button = go.GetComponent<Menu>();
		string where = $"{go.name} at {(Vector2)go.transform.position}" + (Mathf.Abs(go.transform.lossyScale.x - 1) > 0.01f ? $" x{go.transform.lossyScale.x:F2}" : "");
		if (sprite != null && sprite.sprite != null) Console.WriteLine($"  {where}: {sprite.sprite.name}, {sprite.color}");
		if (text != null) Console.WriteLine($"  {where}: \"{text.text}\", {text.color}");
		if (line != null && line.positionCount > 0) Console.WriteLine($"  {where}: line of {line.positionCount} points from {(Vector2)line.GetPosition(0)} to {(Vector2)line.GetPosition(line.positionCount - 1)}, {line.startColor}");
		if (mesh != null && mesh.mesh != null) Console.WriteLine($"  {where}: mesh of {mesh.mesh.vertices.Length} points");
		if (button != null) Console.WriteLine($"  {where}: button, key {button.ButtonToPress}, click {Mathf.RoundToInt(pixel.x)} {Mathf.RoundToInt(pixel.y)}");
	}
	AudioSource music = MusicControl.Control.Music;
	Console.WriteLine($"music: {(music.clip == null ? "none" : music.clip.name)} at {music.time:F1} s, pitch {music.pitch}, snapshot {MusicControl.Control.Default.audioMixer.snapshot?.name}");
	foreach (string level in new[] { "MasterVol", "FXVol", "MusicVol" })
		if (MusicControl.Control.MixerMaster.audioMixer.GetFloat(level, out float db)) Console.WriteLine($"mixer {level}: {db} dB");
	Console.WriteLine("screen: " + (Screen.image?.material == null ? "plain" : "through " + Screen.image.material.name));
}
