using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// The game's scene as the engine would load it: its objects with their set fields, made in an order
/// their Awake code allows. Art and sounds are blank placeholders named for what they stand for.
/// The play screen is centred on the planet; the options screen lies above it, the links screen to
/// its right.
/// </summary>
public static class Scene
{
	public static void Load()
	{
		Engine.Load(Build);
	}

	static void Build()
	{
		AudioMixer mixer = new AudioMixer { name = "mixer" };
		MusicControl music = new GameObject("Music").AddComponent<MusicControl>();
		music.MenuTheme = Sound("menu theme", 60);
		music.GameMusics = new[] { Sound("track 1", 90), Sound("track 2", 90), Sound("track 3", 90) };
		music.Buzzer = Sound("buzzer");
		music.MixerMaster = new AudioMixerGroup { name = "Master", audioMixer = mixer };
		music.MixerFX = new AudioMixerGroup { name = "FX", audioMixer = mixer };
		music.MixerMusic = new AudioMixerGroup { name = "Music", audioMixer = mixer };
		music.Default = new AudioMixerSnapshot { name = "Default", audioMixer = mixer };
		music.Replay = new AudioMixerSnapshot { name = "Replay", audioMixer = mixer };
		new GameObject("Replay").AddComponent<ReplayMode>();

		GameObject goalGo = Place("Goal", 0, -6.2f, null, "goal");
		goalGo.layer = 11;
		goalGo.transform.rotation = Quaternion.Euler(0, 0, 180);
		goalGo.AddComponent<Rigidbody2D>().drag = 5;
		Trigger(goalGo, 1.6f, 2.6f).offset = new Vector2(0, 1.3f);
		Goal goal = goalGo.AddComponent<Goal>();
		goal.GoalTop = Place("GoalTop", 0, 2.6f, goalGo.transform, null).transform;
		goal.GoalBottom = Place("GoalBottom", 0, 0, goalGo.transform, null).transform;

		GameObject cameraGo = Place("Main Camera", 0, 0, null, null);
		cameraGo.tag = "MainCamera";
		cameraGo.transform.position = new Vector3(0, 0, -10);
		cameraGo.AddComponent<Camera>().orthographicSize = 10;
		Transform view = cameraGo.transform;
		CameraMove move = cameraGo.AddComponent<CameraMove>();
		move.TopBorder = Place("TopBorder", 0, 12, view, "border").transform;
		move.BottomBorder = Place("BottomBorder", 0, -12, view, "border").transform;
		cameraGo.AddComponent<PostEffect>().Mat = new Material { name = "replay look" };
		GameControl control = cameraGo.AddComponent<GameControl>();

		control.PlanetPrefab = Engine.Prefab("Planet");
		GumBall planet = control.PlanetPrefab.AddComponent<GumBall>();
		planet.SideSize = 2.6f;
		planet.Density = 1.5f;
		planet.TotalMass = 20;
		planet.CenterFrequency = 2;
		planet.CompressionMult = 3;
		planet.DeformationScale = 0.1f;
		planet.BackgroundDensity = 100;
		planet.Constraints = RigidbodyConstraints2D.FreezeAll;
		planet.BodyMat = new Material { name = "planet" };
		planet.BodyPHMat = new PhysicsMaterial2D { name = "planet", bounciness = 0.2f };
		planet.Props = new[] { Prop("tree"), Prop("rock") };

		control.BallPrefab = Engine.Prefab("Ball");
		control.BallPrefab.tag = "Ball";
		control.BallPrefab.AddComponent<Rigidbody2D>().drag = 0.3f;
		control.BallPrefab.AddComponent<CircleCollider2D>();
		BallScript ball = control.BallPrefab.AddComponent<BallScript>();
		ball.BallSpriteRenderer = control.BallPrefab.AddComponent<SpriteRenderer>();
		ball.BallSpriteRenderer.sprite = Art("ball");
		ball.BallSounds = new[] { Sound("ball bounce 1"), Sound("ball bounce 2") };
		ScalableRigidBody scalable = control.BallPrefab.AddComponent<ScalableRigidBody>();
		scalable.SizeBounce = 0.8f;
		scalable.SizeFrequency = 0.1f;

		control.PlayerPrefab = Engine.Prefab("Thumb");
		Thumb thumb = control.PlayerPrefab.AddComponent<Thumb>();
		thumb.Heads = Arts("head");
		thumb.Faces = Arts("face", "knocked out face");
		thumb.ChaserFaces = Arts("chaser face", "knocked out chaser face");
		thumb.CrouchSounds = new[] { Sound("crouch") };
		thumb.WinSounds = new[] { Sound("win") };
		thumb.JumpSounds = new[] { Sound("jump 1"), Sound("jump 2"), Sound("jump 3"), Sound("jump 4") };
		thumb.WhatIsGround = 1 << 8;
		thumb.SpringFrequency = 5;
		thumb.SpringDampRatio = 0.5f;
		thumb.BottomPhMat = new PhysicsMaterial2D { name = "thumb bottom", bounciness = 0.1f };
		thumb.TopPhMat = new PhysicsMaterial2D { name = "thumb top", bounciness = 0.5f };

		control.MobileDisplay = Engine.Prefab("KO popup");
		Display popup = control.MobileDisplay.AddComponent<Display>();
		popup.OneShot = true;
		popup.SpriteDisplay = control.MobileDisplay.AddComponent<SpriteRenderer>();
		Bounce(popup);

		control.GoalSC = goal;
		control.PlayerMats = Enumerable.Range(1, 4).Select(i => new Material { name = "player " + i + " body" }).ToArray();
		control.PlayerColors = new[] { new Color(0.2f, 0.5f, 1), new Color(1, 0.5f, 0.1f) };
		control.InfosToDisplay = Arts("info 0", "info 1", "goal left", "goal right", "left wins", "right wins", "tie", "sudden death", "rewind", "replay", "no players");
		control.PlayersInfosToDisplay = Arts("KO left", "KO right");
		control.LeftScore = Score("LeftScore", -10);
		control.RightScore = Score("RightScore", 10);

		GameObject clock = Place("Chrono", 0, 8.5f, null, null);
		Chrono timer = clock.AddComponent<Chrono>();
		timer.Minutes = Label("Minutes", -1, 0, clock.transform, "0");
		timer.Commas = Label("Commas", -0.5f, 0, clock.transform, ":");
		timer.Decades = Label("Decades", 0, 0, clock.transform, "0");
		timer.Units = Label("Units", 0.5f, 0, clock.transform, "0");
		timer.Beep = Sound("beep");
		timer.EndBeep = Sound("end beep");
		timer.CountDowns = new[] { Sound("countdown") };
		Bounce(timer);
		control.Timer = timer;

		GameObject info = Place("Info", 0, 2, null, null);
		control.DisplaySc = info.AddComponent<Display>();
		control.DisplaySc.SpriteDisplay = info.AddComponent<SpriteRenderer>();
		Bounce(control.DisplaySc);

		GameObject title = Place("SongTitle", 12, -12, view, null);
		title.AddComponent<SpriteRenderer>();
		control.SongDisplay = title.AddComponent<SongTitleDisplay>();
		control.SongDisplay.SongSprites = Arts("menu theme title", "track 1 title", "track 2 title", "track 3 title");
		control.SongDisplay.GoThrough = Button<CenterButton>("ChangeSong", -3, 2.5f, title.transform, KeyCode.M, new[] { Menu.Order.ChangeSong }, "change song");
		control.SongDisplay.GoThrough.ActiveWhenPlaying = true;

		GameObject gauge = Place("SkipGauge", 15, -7, view, null);
		control.CircularLoad = gauge.AddComponent<CircularLoading>();
		control.CircularLoad.Holed = true;
		control.CircularLoad.CamAdapt = true;
		control.CircularLoad.LoadingRadius = 2;
		control.CircularLoad.PlanetCoat = 0.5f;
		control.CircularLoad.Outline = 0.1f;

		control.MenuPlayers = new Menu[4];
		float[,] seats = { { -14, 6 }, { -14, -6 }, { 14, -6 }, { 14, 6 } };
		KeyCode[] seatKeys = { KeyCode.S, KeyCode.D, KeyCode.K, KeyCode.L };
		for (int i = 0; i < 4; i++)
		{
			PlayerSelection seat = Button<PlayerSelection>("Seat" + i, seats[i, 0], seats[i, 1], null, seatKeys[i], new[] { Menu.Order.NoPlayer, Menu.Order.Player, Menu.Order.AiPlayer }, "none", "player", "computer");
			seat.PlayerNBR = i;
			seat.OrderColors = new Color[0];
			control.MenuPlayers[i] = seat;
		}
		control.MenuPlay = Button<CenterButton>("StartQuit", -8, -8.2f, null, KeyCode.Return, new[] { Menu.Order.Quit, Menu.Order.Start }, "start", "quit");
		control.MenuPlay.ActiveWhenPlaying = true;
		control.MenuOptions = new Menu[]
		{
			Button<CenterButton>("MatchLength", 8, -8.2f, null, KeyCode.T, new[] { Menu.Order.OneMin, Menu.Order.TwoMins, Menu.Order.TreeMins, Menu.Order.FiveMins }, "1 min", "2 min", "3 min", "5 min"),
			Button<CenterButton>("SuddenDeath", -6, 25, null, KeyCode.N, new[] { Menu.Order.SuddenDeathNone, Menu.Order.SuddenDeathTagBall }, "sudden death: none", "sudden death: tag ball"),
			Button<CenterButton>("KO", 6, 25, null, KeyCode.O, new[] { Menu.Order.KoOn, Menu.Order.KoOff }, "KO on", "KO off")
		};
		Button<CenterButton>("CamUp", -16, 9, null, KeyCode.UpArrow, new[] { Menu.Order.CamUp }, "options");
		Button<CenterButton>("CamDown", -16, 13, null, KeyCode.DownArrow, new[] { Menu.Order.CamDown }, "back");
		Button<CenterButton>("CamRight", 16.5f, 0, null, KeyCode.RightArrow, new[] { Menu.Order.CamRight }, "links");
		Button<CenterButton>("CamLeft", 19, 0, null, KeyCode.LeftArrow, new[] { Menu.Order.CamLeft }, "back");
		Button<CenterButton>("StudioTwitter", 29.5f, 3, null, KeyCode.Alpha1, new[] { Menu.Order.GoTwitter }, "studio on twitter");
		Button<CenterButton>("StudioFacebook", 33.5f, 3, null, KeyCode.Alpha2, new[] { Menu.Order.GoFacebook }, "studio on facebook");
		Button<CenterButton>("ComposerTwitter", 37.5f, 3, null, KeyCode.Alpha3, new[] { Menu.Order.GoEvneliaTwitter }, "composer on twitter");
		Button<CenterButton>("ComposerAlbum", 41.5f, 3, null, KeyCode.Alpha4, new[] { Menu.Order.GoBandCamp }, "composer's album");

		Volume("MasterVolume", 19, VolumeBar.MixerGroup.Master);
		Volume("FXVolume", 17, VolumeBar.MixerGroup.FX);
		Volume("MusicVolume", 15, VolumeBar.MixerGroup.Music);

		WindDancer dancer = Place("WindDancer", 35.5f, -9, null, null).AddComponent<WindDancer>();
		dancer.LinkSize = 1;
		dancer.LineMaterial = new Material { name = "ribbon" };
		ToShow sign = Place("Sign", 35.5f, 7, null, "sign").AddComponent<ToShow>();
		sign.RotationSpeed = 1;
		sign.PulseSize = 1.2f;
		sign.PulseFrequency = 1;
		Bounce(sign);
	}

	static Sprite Art(string name)
	{
		return new Sprite { name = name };
	}

	static Sprite[] Arts(params string[] names)
	{
		return names.Select(Art).ToArray();
	}

	static AudioClip Sound(string name, float length = 1)
	{
		return new AudioClip { name = name, length = length };
	}

	static GameObject Place(string name, float x, float y, Transform parent, string art)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		if (art != null) go.AddComponent<SpriteRenderer>().sprite = Art(art);
		return go;
	}

	static Text Label(string name, float x, float y, Transform parent, string text)
	{
		Text label = Place(name, x, y, parent, null).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static void Bounce(UI ui)
	{
		ui.SizeBounce = 0.7f;
		ui.SizeFrequency = 0.3f;
	}

	static GameObject Prop(string art)
	{
		GameObject prop = Engine.Prefab(art);
		prop.AddComponent<SpriteRenderer>().sprite = Art(art);
		prop.AddComponent<Rigidbody2D>().drag = 5;
		prop.AddComponent<BackGroundProps>();
		return prop;
	}

	static ScoreBoard Score(string name, float x)
	{
		GameObject board = Place(name, x, 8.5f, null, null);
		ScoreBoard score = board.AddComponent<ScoreBoard>();
		score.Decades = Label("Decades", -0.5f, 0, board.transform, "0");
		score.Units = Label("Units", 0.5f, 0, board.transform, "0");
		return score;
	}

	/// <summary>A box that is touched, not hit: the buttons, bars and goal mouth stop nothing.</summary>
	static BoxCollider2D Trigger(GameObject go, float width, float height)
	{
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		box.size = new Vector2(width, height);
		return box;
	}

	/// <summary>A button: a trigger collider for clicks, and a sprite, colour and description per order.</summary>
	static T Button<T>(string name, float x, float y, Transform parent, KeyCode key, Menu.Order[] orders, params string[] descriptions) where T : Menu, new()
	{
		GameObject go = Place(name, x, y, parent, null);
		go.AddComponent<SpriteRenderer>();
		Trigger(go, 2, 2);
		T menu = go.AddComponent<T>();
		menu.ButtonToPress = key;
		menu.Orders = orders;
		menu.OrderSprites = Arts(descriptions.Select(d => d + " button").ToArray());
		menu.OrderColors = orders.Select(o => Color.white).ToArray();
		menu.OrderDescriptions = descriptions;
		menu.ButtonDescription = Label("Description", 0, -1.4f, go.transform, "");
		Bounce(menu);
		return menu;
	}

	static void Volume(string name, float y, VolumeBar.MixerGroup group)
	{
		GameObject go = Place(name, 0, y, null, "volume bar");
		VolumeBar bar = go.AddComponent<VolumeBar>();
		bar.Groupe = group;
		bar.BarCol = Trigger(go, 8, 1);
		bar.Dot = Place("Dot", 0, 0, go.transform, "volume dot").transform;
		bar.volume = 3;
	}
}
