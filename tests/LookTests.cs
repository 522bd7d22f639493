/*
 * Each test drives the game by keys, clicks and engine time, then checks what the game shows or
 * plays: the clip, the screen material, object scales and places, and printed sounds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The jobs of sound and look: music, the replay look, scenery and effects.</summary>
public class LookTests
{
	[Fact]
	public void ChangeSongStepsThroughTheTracksInPlayAndRestartsTheThemeOutside()
	{
		Play.Match(0);
		AudioSource music = MusicControl.Control.Music;
		int track = System.Array.IndexOf(MusicControl.Control.GameMusics, music.clip);
		Play.Press(KeyCode.M);
		// With three tracks and track index 2, next wraps to 0, and the display must name "track 1
		// title", since titles count from 1.
		int next = (track + 1) % MusicControl.Control.GameMusics.Length;
		Assert.Same(MusicControl.Control.GameMusics[next], music.clip);
		Assert.Equal("track " + (next + 1) + " title", GameControl.Control.SongDisplay.SR.sprite.name);
		Play.Click(GameControl.Control.MenuPlay);
		Engine.Run(3);
		Play.Press(KeyCode.M);
		Assert.Equal("menu theme", music.clip.name);
		// A time under 0.1 shows the theme started again from its beginning, not merely kept
		// playing.
		Assert.True(music.time < 0.1f);
	}

	[Fact]
	public void HoldingHDrawsTheFrameThroughThePostMaterial()
	{
		Play.Load();
		// The screen image starts with no material, so the replay look must come from the held key
		// alone and leave with it.
		Assert.Null(Screen.image.material);
		Input.SetKey(KeyCode.H, true);
		Engine.Frame();
		Assert.Equal("replay look", Screen.image.material.name);
		Input.SetKey(KeyCode.H, false);
		Engine.Frame();
		Assert.Null(Screen.image.material);
	}

	[Fact]
	public void TheBallGrowsAndShrinksOnAAndTheSceneryMoves()
	{
		Play.Load();
		Engine.Run(1.5f);
		Play.Press(KeyCode.A);
		Engine.Run(2);
		// The first press of A grows the ball to scale 2, and the second brings it back to 1.
		Assert.Equal(2, Play.Ball.transform.localScale.x);
		Play.Press(KeyCode.A);
		Engine.Run(2);
		Assert.Equal(1, Play.Ball.transform.localScale.x);

		LineRenderer ribbon = Play.Find<LineRenderer>("WindDancer");
		Vector3 tip = ribbon.GetPosition(ribbon.positionCount - 1);
		Transform sign = Play.Find<Transform>("Sign");
		float turn = sign.up.x, size = sign.localScale.x;
		Menu seat = GameControl.Control.MenuPlayers[0];
		Input.SetKey(KeyCode.S, true);
		Engine.Run(0.5f);
		Assert.Equal(29, ribbon.positionCount);
		Assert.True(Vector3.Distance(tip, ribbon.GetPosition(28)) > 0.1f);
		Assert.NotEqual(turn, sign.up.x);
		Assert.NotEqual(size, sign.localScale.x);
		// The seat's scale is compared to one decimal place.
		Assert.Equal(0.8f, seat.transform.localScale.x, 1);
	}

	[Fact]
	public void AScalableBodyEndsAtItsTargetTimesItsStartSizeEvenAgainstAWall()
	{
		Play.Load();
		GameObject body = new GameObject("Body");
		body.transform.position = new Vector3(30, 0, 0);
		body.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		// The body starts at half size, so a grow target of 2 gives the expected end scale of 2 ×
		// 0.5 = 1.
		body.AddComponent<Rigidbody2D>().drag = 5;
		body.AddComponent<CircleCollider2D>();
		ScalableRigidBody scalable = body.AddComponent<ScalableRigidBody>();
		scalable.SizeBounce = 0.8f;
		scalable.SizeFrequency = 0.1f;
		new GameObject("Wall").AddComponent<BoxCollider2D>().transform.position = new Vector3(30.7f, 0, 0);
		Play.Press(KeyCode.A);
		Engine.Run(2);
		Assert.Equal(1, body.transform.localScale.x);
		// At scale 1 the circle's radius is 0.5 and the wall's left side lies at 30.2, so ending
		// below 29.9 means the body was pushed back, not grown in place.
		Assert.True(body.transform.position.x < 29.9f);
	}
}
