using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the scene as a person would: keys, clicks and waiting game time.</summary>
static class Play
{
	public static void Load()
	{
		Scene.Load();
		Engine.Frame();
	}

	public static void Press(KeyCode key)
	{
		Input.SetKey(key, true);
		Engine.Frame();
		Input.SetKey(key, false);
		Engine.Frame();
	}

	public static void Click(Component target)
	{
		Click(target.transform.position);
	}

	public static void Click(Vector3 place)
	{
		Vector2 pixel = Camera.main.WorldToScreenPoint(place);
		Input.SetMouse(pixel, true);
		Engine.Frame();
		Input.SetMouse(pixel, false);
		Engine.Frame();
	}

	public static T Find<T>(string name) where T : Component
	{
		return UnityEngine.Object.FindObjectsOfType<T>().Single(c => c.name == name);
	}

	/// <summary>What the game printed while it ran, errors included.</summary>
	public static string Printed(Action run)
	{
		TextWriter console = Console.Out, errors = Console.Error;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		Console.SetError(printed);
		try
		{
			run();
		}
		finally
		{
			Console.SetOut(console);
			Console.SetError(errors);
		}
		return printed.ToString();
	}

	public static void Hold(KeyCode key, float seconds)
	{
		Input.SetKey(key, true);
		Engine.Run(seconds);
		Input.SetKey(key, false);
		Engine.Frame();
	}

	public static BallScript Ball { get { return UnityEngine.Object.FindObjectsOfType<BallScript>().Single(); } }

	/// <summary>Sends the ball from the right through the goal mouth, under the planet.</summary>
	public static void Shoot()
	{
		Ball.transform.position = new Vector3(2, -7.6f, 0);
		Ball.GetComponent<Rigidbody2D>().velocity = new Vector2(-8, 0);
		Engine.Run(0.5f);
	}

	/// <summary>A part of a thumb: Top, Center, Head or Face.</summary>
	public static Transform Part(Thumb thumb, string name)
	{
		return UnityEngine.Object.FindObjectsOfType<Transform>().Single(t => t.name == name && t.root == thumb.transform);
	}

	/// <summary>Launches, clicks the given seats (twice for the computer) and starts a match.</summary>
	public static void Match(params int[] seats)
	{
		Load();
		Engine.Run(1.5f);
		foreach (int seat in seats) Click(GameControl.Control.MenuPlayers[seat]);
		Click(GameControl.Control.MenuPlay);
		Engine.Run(2);
	}
}
