/*
 * Tests that drive the menu the way a person would, through Play's key presses, clicks and Engine
 * game time, and then check state read from the GameControl.Control and MusicControl.Control
 * singletons, the main camera and captured console output. Every test begins with Play.Load or
 * Play.Match, which reload the scene. Most tests then run 1.5 seconds so the launch sequence
 * finishes before any input. Play.cs turns off test parallelization, so these tests run one at a
 * time and the shared statics don't clash.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The jobs of the menu: launch, seats, match length, start and quit, options, volume, links.</summary>
public class MenuTests
{
	/// <summary>
	/// Re-reads the static on every access instead of caching it, so each test sees the instance
	/// that is current after its own Load.
	/// </summary>
	static GameControl Control { get { return GameControl.Control; } }

	[Fact]
	public void LaunchMakesTheWorldThenAppliesTheOptionsAndPlaysTheMenuTheme()
	{
		Play.Load();
		Assert.Single(Object.FindObjectsOfType<GumBall>());
		// Right after loading, before time passes, every thumb sits at y 100, to two decimal
		// places.
		Assert.All(Control.PlayerSc, thumb => Assert.Equal(100, thumb.transform.position.y, 2));
		// No clip is set on the first frame. The menu theme checked further down only appears
		// after the 1.5 seconds have run.
		Assert.Null(MusicControl.Control.Music.clip);
		Engine.Run(1.5f);
		Assert.True(Play.Ball.transform.position.y < 7.9f);
		Assert.InRange(Control.GoalSC.transform.position.y, -7, -5.5f);
		// The filter drops goals, so only the other background props are counted and checked for
		// distance from the origin.
		BackGroundProps[] props = Object.FindObjectsOfType<BackGroundProps>().Where(prop => !(prop is Goal)).ToArray();
		Assert.Equal(4, props.Length);
		Assert.All(props, prop => Assert.InRange(((Vector2)prop.transform.position).magnitude, 5, 8));
		Assert.Equal("1", Control.Timer.Minutes.text);
		Assert.True(Control.Ko);
		Assert.Equal("menu theme", MusicControl.Control.Music.clip.name);
		Assert.Equal("menu theme title", Control.SongDisplay.SR.sprite.name);
		Assert.True(Control.SongDisplay.transform.localPosition.y > -(Camera.main.orthographicSize + 1));
	}

	[Fact]
	public void ASecondControlWakingMakesNoSecondWorld()
	{
		Play.Load();
		// Cloning the control object and running one frame must not build the world again: there
		// is still one planet, one ball and four thumbs.
		Object.Instantiate(Control.gameObject);
		Engine.Frame();
		Assert.Single(Object.FindObjectsOfType<GumBall>());
		Assert.Single(Object.FindObjectsOfType<BallScript>());
		Assert.Equal(4, Object.FindObjectsOfType<Thumb>().Length);
	}

	[Fact]
	public void APlanetAwayFromTheCentreKeepsItsSidesRoundItself()
	{
		Play.Load();
		GameObject far = Object.Instantiate(Control.PlanetPrefab, new Vector3(30, 0, 0), Quaternion.identity);
		Engine.Run(1);
		float radius = far.GetComponent<GumBall>().Radius;
		// Each collider child of the far planet must stay within one unit of its radius from that
		// planet's own centre, not from the origin.
		Assert.All(Object.FindObjectsOfType<CircleCollider2D>().Where(side => side.transform.parent == far.transform), side => Assert.InRange(Vector2.Distance(side.transform.position, far.transform.position), radius - 1, radius + 1));
	}

	[Fact]
	public void SeatButtonCyclesPlayerComputerAndNone()
	{
		Play.Load();
		Engine.Run(1.5f);
		// Clicking a seat once adds a human player and moves thumb 1 into place. Positions are
		// compared as ToString text, so tiny float differences don't fail the test.
		Play.Click(Control.MenuPlayers[1]);
		Player seat = Control.PlayersInfos.Single();
		Assert.False(seat.AI);
		Assert.Equal(new Vector2(-5.66f, -5.66f).ToString(), ((Vector2)Control.PlayerSc[1].transform.position).ToString());
		Play.Press(KeyCode.D);
		Assert.True(Control.PlayersInfos.Single().AI);
		// A touch that begins and then ends on the seat counts as a tap, the same as a click. This
		// third step clears the seat and sends thumb 1 back to (-10, 100).
		Input.SetTouches(new Touch { position = Camera.main.WorldToScreenPoint(Control.MenuPlayers[1].transform.position), phase = TouchPhase.Began });
		Engine.Frame();
		Input.SetTouches(new Touch { position = Camera.main.WorldToScreenPoint(Control.MenuPlayers[1].transform.position), phase = TouchPhase.Ended });
		Engine.Frame();
		Assert.Empty(Control.PlayersInfos);
		Assert.Equal(new Vector3(-10, 100, 0).ToString(), Control.PlayerSc[1].transform.position.ToString());
	}

	[Fact]
	public void SeatsTakeTheColourOfTheirTeam()
	{
		Play.Load();
		Engine.Run(1.5f);
		Play.Click(Control.MenuPlayers[1]);
		Play.Click(Control.MenuPlayers[2]);
		// Seats 1 and 2 take team colours 0 and 1, on the seat sprite and on the thumb's line.
		Assert.Equal(Control.PlayerColors[0], Control.MenuPlayers[1].GetComponent<SpriteRenderer>().color);
		Assert.Equal(Control.PlayerColors[1], Control.MenuPlayers[2].GetComponent<SpriteRenderer>().color);
		Assert.Equal(Control.PlayerColors[0], Control.PlayerSc[1].GetComponent<LineRenderer>().startColor);
		Assert.Equal(Control.PlayerColors[1], Control.PlayerSc[2].GetComponent<LineRenderer>().startColor);
	}

	[Fact]
	public void MatchLengthCyclesOneTwoThreeAndFiveMinutes()
	{
		Play.Load();
		Engine.Run(1.5f);
		string shown = "";
		for (int i = 0; i < 4; i++)
		{
			Play.Press(KeyCode.T);
			// The text joins minutes, tens and units. From the 1:00 shown at launch, four presses
			// give 2, 3, 5 and then wrap back to 1.
			shown += Control.Timer.Minutes.text + Control.Timer.Decades.text + Control.Timer.Units.text + " ";
		}
		Assert.Equal("200 300 500 100 ", shown);
	}

	[Fact]
	public void StartRunsAMatchAndQuitEndsIt()
	{
		// Match(0) clicks seat 0 once for a human player, clicks start and runs 2 seconds. Printed
		// captures console and error output while it runs.
		string printed = Play.Printed(() => Play.Match(0));
		Assert.Contains("play countdown", printed);
		Assert.StartsWith("track", MusicControl.Control.Music.clip.name);
		Assert.True(Control.Playing && ReplayMode.ReplayControl.IsRecording);
		Assert.False(Control.PlayerSc[0].Pined);
		Engine.Run(2);
		Assert.Equal("58", Control.Timer.Decades.text + Control.Timer.Units.text);
		// Clicking the same button during a match ends it. The thumbs are pinned again and the
		// menu theme returns. Escape on the menu then quits.
		Play.Click(Control.MenuPlay);
		Assert.False(Control.Playing);
		Assert.True(Control.PlayerSc[0].Pined);
		Assert.Equal("menu theme", MusicControl.Control.Music.clip.name);
		Play.Press(KeyCode.Escape);
		Assert.True(Engine.Quitting);
	}

	[Fact]
	public void StartWithNoSeatTakenShowsNoPlayersAndStaysOnStart()
	{
		Play.Load();
		Engine.Run(1.5f);
		// With no seats taken, Return shows the "no players" sprite and doesn't start a match.
		Play.Press(KeyCode.Return);
		Engine.Run(1.5f);
		Assert.False(Control.Playing);
		Assert.Equal("no players", Control.DisplaySc.SpriteDisplay.sprite.name);
		Assert.Equal("start", Control.MenuPlay.ButtonDescription.text);
	}

	[Fact]
	public void OptionsSetSuddenDeathAndKoAndTheCameraPans()
	{
		Play.Load();
		Engine.Run(1.5f);
		// Up pans to the options at (0, 20). Down comes back, Right pans to the links page and
		// Left returns to the origin. N and O change sudden death and turn KO off, which was on at
		// launch.
		Play.Press(KeyCode.UpArrow);
		Engine.Run(1);
		Assert.Equal(new Vector2(0, 20).ToString(), ((Vector2)Camera.main.transform.position).ToString());
		Play.Press(KeyCode.N);
		Play.Press(KeyCode.O);
		Assert.Equal(GameControl.SuddenDeathType.TagBall, Control.CurrentSuddenDeath);
		Assert.False(Control.Ko);
		Play.Press(KeyCode.DownArrow);
		Engine.Run(1);
		Play.Press(KeyCode.RightArrow);
		Engine.Run(1);
		Assert.Equal(new Vector2(35.56f, 0).ToString(), ((Vector2)Camera.main.transform.position).ToString());
		Play.Press(KeyCode.LeftArrow);
		Engine.Run(1);
		Assert.Equal(Vector2.zero.ToString(), ((Vector2)Camera.main.transform.position).ToString());
	}

	[Fact]
	public void AClickOnAVolumeBarSetsItsMixerLevelAndMovesTheDot()
	{
		Play.Load();
		Engine.Run(1.5f);
		Play.Press(KeyCode.UpArrow);
		Engine.Run(1);
		VolumeBar fx = Play.Find<VolumeBar>("FXVolume");
		// A click 3.5 units right of the bar sets FXVol to 4, puts the dot at local x 2.4 and
		// plays the buzzer.
		string printed = Play.Printed(() => Play.Click(fx.transform.position + Vector3.right * 3.5f));
		Assert.True(MusicControl.Control.MixerFX.audioMixer.GetFloat("FXVol", out float level));
		Assert.Equal(4, level);
		Assert.Equal(2.4f, fx.Dot.localPosition.x, 3);
		Assert.Contains("play buzzer", printed);
	}

	[Fact]
	public void LinkButtonsOpenTheStudiosAndComposersPages()
	{
		Play.Load();
		Engine.Run(1.5f);
		Play.Press(KeyCode.RightArrow);
		Engine.Run(1);
		string printed = Play.Printed(() =>
		{
			foreach (KeyCode key in new[] { KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4 }) Play.Press(key);
		});
		Assert.Equal(4, printed.Split('\n').Count(l => l.StartsWith("open https://")));
		Assert.Contains("open https://composer.example/album/tippin-ball", printed);
	}
}
