/*
 * Each test starts a match or the menu through Play, runs engine time, then reads the game's
 * state. It checks scores, displayed sprites, the replay's flags, the clock, music and printed
 * sounds, so a test fails when a step of the match flow changes its timing or its output.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The jobs of a match: playing a thumb, goals and their replay, the end, KO.</summary>
public class MatchTests
{
	/// <summary>
	/// Shorthands for the two shared controllers, read fresh on each use so each test sees the
	/// current match's objects.
	/// </summary>
	static GameControl Control { get { return GameControl.Control; } }
	static ReplayMode Replay { get { return ReplayMode.ReplayControl; } }

	[Fact]
	public void HoldingASeatKeyCrouchesTheThumbAndReleasingLeaps()
	{
		Play.Match(0, 3, 3);
		Thumb thumb = Control.PlayerSc[0];
		Transform top = Play.Part(thumb, "Top");
		// The distance from the thumb's root to its Top part is the standing height that a crouch
		// must cut by more than 0.3.
		float standing = Vector2.Distance(top.position, thumb.transform.position);
		string printed = Play.Printed(() =>
		{
			Input.SetKey(KeyCode.S, true);
			Engine.Run(0.5f);
		});
		Assert.Contains("play crouch", printed);
		Assert.True(Vector2.Distance(top.position, thumb.transform.position) < standing - 0.3f);
		// The magnitude of the position is the distance from the world origin, so growing it by
		// more than 1 means the thumb left the ground.
		float height = thumb.transform.position.magnitude;
		printed = Play.Printed(() =>
		{
			Input.SetKey(KeyCode.S, false);
			Engine.Run(0.4f);
		});
		Assert.Contains("play jump 1", printed);
		Assert.True(thumb.transform.position.magnitude > height + 1);
		// The computer's seat crouches only when grounded on the planet, then leaps.
		Assert.Contains("play jump 4", Play.Printed(() => Engine.Run(4)));
	}

	[Fact]
	public void AGoalScoresKnocksTheThumbsOutAndRewinds()
	{
		Play.Match(0, 2);
		string printed = Play.Printed(Play.Shoot);
		Assert.Contains("play buzzer", printed);
		Assert.Equal(1, Control.LeftScore.Score);
		Assert.Equal(0, Control.RightScore.Score);
		Assert.Equal("goal left", Control.DisplaySc.SpriteDisplay.sprite.name);
		// A camera moved more than 0.01 from the origin is the sign of the goal's camera effect.
		Assert.True(((Vector2)Camera.main.transform.position).magnitude > 0.01f);
		Assert.All(Control.PlayerSc, thumb => Assert.Equal("knocked out face", Play.Part(thumb, "Face").GetComponent<SpriteRenderer>().sprite.name));
		Engine.Run(2);
		Assert.True(Replay.Rewind);
		Assert.Equal("rewind", Control.DisplaySc.SpriteDisplay.sprite.name);
		// During the rewind the music plays backward at pitch -2 through the Replay snapshot.
		Assert.Equal(-2, MusicControl.Control.Music.pitch);
		Assert.Equal("Replay", MusicControl.Control.Replay.audioMixer.snapshot.name);
		while (Replay.Rewind) Engine.Frame();
		Assert.True(Replay.Replay);
		// Once the replay starts, the goal's point is taken back, so the score reads 0 again.
		Assert.Equal(0, Control.LeftScore.Score);
		Assert.True(Play.Ball.transform.position.y > 6);
	}

	[Fact]
	public void AReplayedGoalDoesNotCountAgainAndTheBallGoesBackOnTop()
	{
		Play.Match(0, 2);
		float zoom = 10;
		string look = null;
		string printed = Play.Printed(() =>
		{
			Play.Shoot();
			Engine.Run(3.5f);
			while (Replay.Replay)
			{
				Engine.Frame();
				zoom = System.Math.Min(zoom, Camera.main.orthographicSize);
				look = look ?? Screen.image.material?.name;
			}
			Engine.Frame();
		});
		// The buzzer sounds twice, once for the goal and once in its replay, yet the score ends at
		// 1, so a replayed goal scores nothing.
		Assert.Equal(2, printed.Split('\n').Count(l => l == "play buzzer"));
		Assert.Equal(1, Control.LeftScore.Score);
		// The zoom starts at 10 and keeps the smallest camera size seen, so a value below 9.5
		// shows the camera zoomed in during the replay.
		Assert.True(zoom < 9.5f);
		Assert.Equal("replay look", look);
		Assert.Equal(0, Play.Ball.transform.position.x, 1);
		Assert.True(Play.Ball.transform.position.y > 7.5f);
	}

	[Fact]
	public void HoldingAKeyFillsTheGaugeAndSkipsTheReplay()
	{
		Play.Match(0, 2);
		Play.Shoot();
		Engine.Run(3);
		Assert.True(Replay.Replay && !Replay.Rewind);
		Input.SetKey(KeyCode.Space, true);
		Engine.Run(0.3f);
		Assert.True(Replay.Replay);
		// After 0.3 s of holding, the gauge reads 54 percent with the replay still running, and
		// the next 0.3 s fills it and ends the replay.
		Assert.Equal(54, Control.CircularLoad.Pourcent);
		Engine.Run(0.3f);
		Assert.False(Replay.Replay);
		Assert.Equal(0, Control.CircularLoad.Pourcent);
	}

	[Fact]
	public void AtTheEndOfTheClockTheLeaderWins()
	{
		Play.Match(0, 2);
		Play.Shoot();
		Engine.Run(8);
		while (Control.Timer.ChronoTime > 4) Engine.Frame();
		Assert.Equal(Color.red, Control.Timer.Units.color);
		string printed = Play.Printed(() => Engine.Run(7.5f));
		Assert.Contains("play end beep", printed);
		Assert.Equal("left wins", Control.DisplaySc.SpriteDisplay.sprite.name);
		Assert.False(Control.Playing);
		Assert.Equal("menu theme", MusicControl.Control.Music.clip.name);
	}

	[Fact]
	public void ATieGoesToSuddenDeathWhereTheBallTakesATeamAndTheNextGoalEnds()
	{
		Play.Load();
		Engine.Run(1.5f);
		Play.Press(KeyCode.UpArrow);
		Engine.Run(1);
		Play.Press(KeyCode.N);
		Play.Press(KeyCode.DownArrow);
		Engine.Run(1);
		Play.Click(Control.MenuPlayers[0]);
		Play.Click(Control.MenuPlayers[2]);
		Play.Click(Control.MenuPlay);
		while (Control.Timer.ChronoTime > 0) Engine.Frame();
		Engine.Run(3.2f);
		Assert.Equal("tie", Control.DisplaySc.SpriteDisplay.sprite.name);
		Engine.Run(2.3f);
		Assert.Equal("sudden death", Control.DisplaySc.SpriteDisplay.sprite.name);
		// The sudden death sprite shows before the mode starts, and it starts only 2.3 s later.
		Assert.False(Control.SuddenDeath);
		Engine.Run(2.3f);
		Assert.True(Control.SuddenDeath && Control.Playing);
		Transform top = Play.Part(Control.PlayerSc[2], "Top");
		// The ball is set 1.2 above seat 2's top and sent toward the origin at speed 3, so it
		// strikes that thumb and takes team 1.
		Play.Ball.transform.position = top.position + top.position.normalized * 1.2f;
		Play.Ball.GetComponent<Rigidbody2D>().velocity = -(Vector2)top.position.normalized * 3;
		Engine.Run(0.2f);
		Assert.Equal(1, Play.Ball.TeamSide);
		Assert.Equal(Control.PlayerColors[1], Play.Ball.BallSpriteRenderer.color);
		// The right team's ball is pulled round the planet, through the goal from the left.
		for (int i = 0; i < 30 * 60 && Control.Playing; i++) Engine.Frame();
		Engine.Run(0.5f);
		Assert.Equal(1, Control.RightScore.Score);
		Assert.Equal("right wins", Control.DisplaySc.SpriteDisplay.sprite.name);
		Assert.False(Control.Playing || Control.SuddenDeath);
	}

	[Fact]
	public void TheEndOfADisplayedBatchMayQueueTheNext()
	{
		Play.Load();
		Display display = Control.DisplaySc;
		display.AddSpriteToQueue(Control.InfosToDisplay[6], 0.5f);
		// The callback runs when the first batch ends and queues a second one, so after 1.2 s the
		// display shows InfosToDisplay[7].
		display.DisplayAsEnded = () => display.AddSpriteToQueue(Control.InfosToDisplay[7], 1);
		Engine.Run(1.2f);
		Assert.Equal("sudden death", display.SpriteDisplay.sprite.name);
		Assert.Equal(1, display.Size, 1);
	}

	[Fact]
	public void TheClockStopsAtZero()
	{
		Play.Match(0);
		// Setting a negative time clamps it to 0, and all three digits read 0.
		Control.Timer.ChronoTime = -3;
		Assert.Equal(0, Control.Timer.ChronoTime);
		Assert.Equal("000", Control.Timer.Minutes.text + Control.Timer.Decades.text + Control.Timer.Units.text);
	}

	[Fact]
	public void AHardHitOfABottomOnATopKnocksOutAndShowsThePopup()
	{
		Play.Match(0, 1);
		Thumb victim = Control.PlayerSc[0], hitter = Control.PlayerSc[1];
		Transform top = Play.Part(victim, "Top");
		// The hitter is placed 2.5 out from the victim's top, and every body under the hitter's
		// root is sent inward at 20 for a hard hit.
		hitter.transform.position = top.position + top.position.normalized * 2.5f;
		foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.transform.root == hitter.transform))
			body.velocity = -(Vector2)top.position.normalized * 20;
		Engine.Run(0.3f);
		Assert.Equal("knocked out face", Play.Part(victim, "Face").GetComponent<SpriteRenderer>().sprite.name);
		Display popup = Object.FindObjectsOfType<Display>().Single(d => d.OneShot);
		Assert.Equal("KO left", popup.SpriteDisplay.sprite.name);
		// The one-shot popup appears within 3 of the victim, and it is gone after 2 s.
		Assert.True(Vector2.Distance(popup.transform.position, victim.transform.position) < 3);
		Engine.Run(2);
		Assert.True(popup == null);
		// A hit on a wall without a body is heard too.
		GameObject wall = new GameObject("Wall");
		wall.AddComponent<BoxCollider2D>();
		wall.transform.position = top.position;
		// A wall with no Rigidbody2D is put on the victim's top, and a frame must print no
		// exception.
		Assert.DoesNotContain("Exception", Play.Printed(Engine.Frame));
	}
}
