/*
 * Runs a single persistent game manager that spawns a planet, a ball and four players, pulls every
 * listed rigidbody toward its nearest gravity center each frame, and drives the match from start
 * to finish. LaunchGame starts the countdown, timer and replay recording. Score updates the boards
 * and plays an eased camera replay before respawning. EndGame shows the result, then either quits
 * to the menus or, on a tie, schedules LaunchSuddenDeath through the display callback. The
 * Playing, Scored and SuddenDeath flags are shared across these coroutines to tell each step which
 * phase is active.
 */
using static ReplayMode;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameControl : MonoBehaviour
{
    #region Setup
    [HideInInspector]
    public SuddenDeathType CurrentSuddenDeath;
    public enum SuddenDeathType
    {
        None,
        TagBall
    }
    public CircularLoading CircularLoad;
    /// <summary>
    /// Seconds, turned into frame counts in Score: with 5, the camera eases for 300 frames and the
    /// rewind limit is (5 + 2) * 60 = 420.
    /// </summary>
    public int ReplayMaxTime = 5;
    /// <summary>
    /// Grav scales the force Gravity adds each frame. AttractionDistance is the largest surface
    /// distance at which a center still attracts.
    /// </summary>
    public float Grav = 7, AttractionDistance = 30;
    public static GameControl Control;
    /// <summary>
    /// Filled once in Awake after GeneratePlanet, so gravity centers spawned later are not used by
    /// Gravity or FindUpVector.
    /// </summary>
    private GumBall[] GravityCenters;
    public Menu[] MenuPlayers;
    public Menu[] MenuOptions;
    public Menu MenuPlay;
    public ScoreBoard LeftScore, RightScore;
    public Chrono Timer;
    [HideInInspector]
    public CameraMove Cam;
    public GameObject PlanetPrefab, BallPrefab, PlayerPrefab;
    public Goal GoalSC;
    public Material[] PlayerMats;
    public Color[] PlayerColors;
    public int NbrPlayer;
    /// <summary>
    /// Players who joined the match; MovePlayers unpins only the Thumbs whose PlayerNbr appears
    /// here.
    /// </summary>
    public List<Player> PlayersInfos;
    private GameObject[] PlayerGo;
    private BallScript BallSC;
    [HideInInspector]
    public Thumb[] PlayerSc;
    public Thumb Cat;
    public GumBall PlanetRef;
    [HideInInspector]
    public Player DefaultPlayer;
    public Display DisplaySc;
    public GameObject MobileDisplay;
    public Sprite[] InfosToDisplay, PlayersInfosToDisplay;
    public SongTitleDisplay SongDisplay;
    [HideInInspector]
    public List<Rigidbody2D> AllRBs;
    [HideInInspector]
    public float TimeToTouchAgain;
    public float TouchTime = 5;
    [HideInInspector]
    public bool Playing, Scored, SuddenDeath, Ko;
    #endregion
    #region Main Scripts
    /// <summary>
    /// Waits one second, then runs every options menu order and starts the music.
    /// </summary>
    IEnumerator StartGame()
    {
        yield return new WaitForSeconds(1f);
        foreach (Menu Mn in MenuOptions)
        {
            Mn.ExecuteOrder.Invoke();
        }
        MusicControl.Control.PlayMusic();
    }
    private void Awake()
    {
        StartCoroutine(StartGame());
        Cam = gameObject.GetComponent<CameraMove>();
        // Keeps the first instance across scene loads; any later copy destroys itself and skips
        // the setup below.
        if (Control == null)
        {
            DontDestroyOnLoad(this.gameObject);
            Control = this;
        }
        else if (Control != this)
        {
            Destroy(this.gameObject);
            return;
        }
        Physics2D.IgnoreLayerCollision(9, 10);
        Physics2D.IgnoreLayerCollision(8, 11);
        Physics2D.IgnoreLayerCollision(12, 12);
        Application.targetFrameRate = 60;
        Input.gyro.enabled = false;
        PlayersInfos = new List<Player>();
        DefaultPlayer = new Player(true, 100, 1.0f, 1.0f, 400, 150, 0, 2, null);
        // The planet must exist before FindObjectsOfType so it is counted as a gravity center, and
        // Gravity starts only after the centers are collected.
        GeneratePlanet();
        GravityCenters = FindObjectsOfType<GumBall>();
        StartCoroutine(Gravity());
        GenerateBall();
        GeneratePlayers();
    }
    public void GenerateDisplay(Vector2 position, Sprite sprite)
    {
        // Skipped while rewinding so replays do not spawn extra popups.
        if (!ReplayControl.Rewind)
        {
            // The rotation is the position's angle around the origin minus 90 degrees, so the
            // display's up axis points away from the center; e.g. (0, 10) gives atan2 = 90 and a
            // rotation of 0.
            GameObject dptemp = Instantiate(MobileDisplay, (Vector3)position + Vector3.forward * 5, Quaternion.Euler(0, 0, Mathf.Atan2(position.y, position.x) * Mathf.Rad2Deg - 90));
            Display dc = dptemp.GetComponent<Display>();
            dc.AddSpriteToQueue(sprite, 1.5f);
        }
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
    /// <summary>
    /// Reached through DisplaySc.DisplayAsEnded after a tie; it re-pins or unpins the players and
    /// drops the ball back at (0, 8).
    /// </summary>
    void LaunchSuddenDeath()
    {
        SuddenDeath = true;
        Scored = false;
        MovePlayers();
        BallSC.MoveBall(Vector3.up * 8, true);
        switch (CurrentSuddenDeath)
        {
            case SuddenDeathType.None:
                break;
            case SuddenDeathType.TagBall:
                StartCoroutine(BallSC.TagBall());
                break;
            default:
                break;
        }
        
    }
    public void EndGame()
    {
        StartCoroutine(EndMatch());
    }
    /// <summary>
    /// result indexes InfosToDisplay: 6 on equal scores, 4 when the left side leads, 5 otherwise. A
    /// tie also queues sprite 7 and hands LaunchSuddenDeath to the display instead of quitting.
    /// </summary>
    IEnumerator EndMatch()
    {
        Scored = true;
        foreach (Thumb Player in PlayerSc)
        {
            Player.LaunchUnconscious(5f);
        }
        yield return new WaitForSeconds(3f);
        int result=0;
        if (LeftScore.Score == RightScore.Score)
        {
            result = 6;
            yield return null;
        }
        else if(LeftScore.Score > RightScore.Score)
        {
            result = 4;
            yield return null;
        }
        else
        {
            result = 5;
            yield return null;
        }
        DisplaySc.AddSpriteToQueue(InfosToDisplay[result], 2f);
        if (result == 6)
        {
            foreach (Thumb Player in PlayerSc)
            {
                Player.LaunchUnconscious(5f);
            }
            DisplaySc.AddSpriteToQueue(InfosToDisplay[7], 2f);
            DisplaySc.DisplayAsEnded = LaunchSuddenDeath;
        }
        else
        {
            QuitGame();
        }
    }
    public void LaunchGame()
    {
        StartCoroutine(LaunchMatch());
    }
    /// <summary>
    /// Same as QuitGameFromButton except that it also toggles MenuPlay. With Playing false,
    /// ClearScene parks all four Thumbs at y = -100.
    /// </summary>
    public void QuitGame()
    {
        Timer.StopCoroutine("TestTime");
        Playing = false;
        ClearScene();
        Playing = false;
        ClearScene();
        MusicControl.Control.PlayMusic();
        ReplayControl.StopCoroutine("Recording");
        ReplayControl.ClearRecord();
        SuddenDeath = false;
        Scored = false;
        MenuPlay.ChangeState();
        foreach (Menu Mn in MenuOptions)
        {
            Mn.ExecuteOrder.Invoke();
        }
        foreach (Thumb Player in PlayerSc)
        {
            // Pins every player so none moves while the menus are shown.
            Player.Pined = true;
        }
    }
    public void QuitGameFromButton()
    {
        Timer.StopCoroutine("TestTime");
        Playing = false;
        ClearScene();
        Playing = false;
        ClearScene();
        MusicControl.Control.PlayMusic();
        ReplayControl.StopCoroutine("Recording");
        ReplayControl.ClearRecord();
        SuddenDeath = false;
        Scored = false;
        foreach (Menu Mn in MenuOptions)
        {
            Mn.ExecuteOrder.Invoke();
        }
        foreach (Thumb Player in PlayerSc)
        {
            Player.Pined = true;
        }
    }
    /// <summary>
    /// Playing is set before the 1.3 s countdown; if a quit clears it meanwhile, the match never
    /// starts.
    /// </summary>
    IEnumerator LaunchMatch()
    {
        MusicControl.Control.Music.Stop();
        Playing = true;
        Timer.CountDown();
        yield return new WaitForSeconds(1.3f);
        if (!Playing)
        {
            yield break;
        }
        MusicControl.Control.PlayMusic();
        // Called while Playing is true, so this zeroes both scores instead of parking the players.
        ClearScene();
        Timer.StartCoroutine("TestTime");
        // Any earlier recording is stopped before a new one starts, so only one runs at a time.
        ReplayControl.StopCoroutine("Recording");
        NbrPlayer = PlayersInfos.Count;
        MovePlayers();
        Timer.TimerAsEnded = EndGame;
        ReplayControl.StartCoroutine("Recording");
        yield return null;
    }
    #endregion
    #region Needed Void
    void ClearScene()
    {
        if (!Playing)
        {
            // Assumes exactly four players; x = i * 10 - 20 gives -20, -10, 0 and 10.
            for (int i = 0; i < 4; i++)
            {
                PlayerSc[i].PlacePlayer(new Vector3(i * 10 - 20, -100, 0));
            }
        }
        else
        {
            LeftScore.Score = 0;
            RightScore.Score = 0;
        }        
        MovePlayers();
        BallSC.MoveBall(Vector3.up * 8, true);
    }
    void GeneratePlanet()
    {
        GameObject PlanetTemp = Instantiate(PlanetPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        PlanetRef = PlanetTemp.GetComponent<GumBall>();
        PlanetRef.GoalSC = GoalSC;
    }
    /// <summary>
    /// Spawns at (0, 8), the same point MoveBall resets it to after goals.
    /// </summary>
    void GenerateBall()
    {
        Vector3 PosTemp = Vector3.zero;
        PosTemp.z = 0;
        PosTemp.x = 0;
        PosTemp.y = 8;
        GameObject BallTemp = Instantiate(BallPrefab, PosTemp, Quaternion.identity) as GameObject;
        BallSC = BallTemp.GetComponent<BallScript>();
    }
    void GeneratePlayers()
    {
        PlayerGo = new GameObject[4];
        PlayerSc = new Thumb[4];
        for (int i = 0; i < 4; i++)
        {
            PlayerGo[i] = (GameObject)Instantiate(PlayerPrefab);
            PlayerSc[i] = PlayerGo[i].GetComponent<Thumb>();
            PlayerSc[i].Infos = DefaultPlayer;
            PlayerSc[i].Infos.PlayerNbr = i;
            PlayerSc[i].CenterRace = PlanetRef.transform;
            PlayerSc[i].PlacePlayer(new Vector3(i * 10 - 20, 100, 0));
        }
    }
    void MovePlayers()
    {
        foreach (Menu Mn in MenuPlayers)
        {
            Mn.ExecuteOrder.Invoke();
        }
        // A Thumb ends unpinned only when some entry matches its PlayerNbr, thanks to the break.
        // If PlayersInfos is empty, the inner loop never runs and Pined keeps its old value.
        for (int i = 0; i < PlayerSc.Length; i++)
        {
            for (int j = 0; j < PlayersInfos.Count; j++)
            {
                if(PlayerSc[i].Infos.PlayerNbr == PlayersInfos[j].PlayerNbr)
                {
                    PlayerSc[i].Pined = false;
                    break;
                }
                PlayerSc[i].Pined = true;
            }
        }
    }
    /// <summary>
    /// Picks the center whose surface is nearest and within AttractionDistance, then returns the
    /// unit vector pointing away from it. If no center is in range, it returns zero. Example: a
    /// center at the origin with radius 10 and an object at (0, 15) gives distance 5 and up (0, 1).
    /// </summary>
    public Vector2 FindUpVector(Transform OBJ)
    {
        float GravDistance;
        Vector2 RelativeGrav = Vector2.zero;
        float ComparatedGravDistance = AttractionDistance; 
        for (int i = 0; i < GravityCenters.Length; i++)
        {
            GravDistance = Vector2.Distance(OBJ.position, GravityCenters[i].transform.position) - GravityCenters[i].Radius;
            if (GravDistance < ComparatedGravDistance)
            {
                ComparatedGravDistance = GravDistance;
                RelativeGrav = ((Vector2)GravityCenters[i].transform.position - (Vector2)OBJ.position).normalized;
            }
        }
        return -RelativeGrav.normalized;
    }
    public IEnumerator Score(int winningTeam)
    {
        Scored = true;
        Cam.StartCoroutine(Cam.Shack(0.5f));
        // A positive winningTeam counts for the left board; zero or negative counts for the right.
        if (winningTeam > 0)
        {
            LeftScore.Score++;
            DisplaySc.AddSpriteToQueue(InfosToDisplay[2], 1.5f);
        }
        else
        {
            RightScore.Score++;
            DisplaySc.AddSpriteToQueue(InfosToDisplay[3], 1.5f);
        }

        // During a replay, only the score and banner change.
        if (ReplayMode.ReplayControl.Replay == false)
        {
            foreach (Thumb Player in PlayerSc)
            {
                Player.LaunchUnconscious(5f);
            }
            float GravTemp = Grav;
            // Gravity is zeroed for the replay and restored from GravTemp once it ends.
            Grav = 0;
            yield return new WaitForSeconds(2f);
            ReplayControl.StartCoroutine(ReplayControl.Rewinding(false, (ReplayMaxTime + 2) * 60, false));
            float initZoom = Cam.Zoom;
            int t = 0;
            while (ReplayControl.Replay)
            {
                if (ReplayControl.Rewind == false)
                {
                    if (t < ReplayMaxTime * 60)
                    {
                        // Cubic ease over ReplayMaxTime * 60 frames. With 300 frames at t = 150,
                        // alphaT = 0.125, so zoom is initZoom - 0.625 and the camera sits at 12.5%
                        // of the way from the origin to the ball.
                        var alphaT = Mathf.Pow(t * 1f / (ReplayMaxTime * 60), 3);
                        Cam.Zoom = initZoom - 5 * alphaT;
                        Cam.Position = Vector3.Lerp(BallSC.transform.position, Vector3.zero, 1 - alphaT);
                    }
                    else if(t == ReplayMaxTime * 60)
                    {
                        Cam.Zoom = initZoom;
                        Cam.Position = Vector3.zero;
                    }
                    // Counts only frames played forward, so time spent rewinding does not advance
                    // the ease.
                    t++;
                }
                yield return null;
            }
            Cam.Zoom = initZoom;
            Cam.Position = Vector3.zero;
            Grav = GravTemp;
            Scored = false;
            // A goal in sudden death ends the match, and EndGame compares the scores again.
            if (SuddenDeath)
            {
                foreach (Thumb Player in PlayerSc)
                {
                    Player.LaunchUnconscious(5f);
                }
                EndGame();
            }
            else
            {
                MovePlayers();
                BallSC.MoveBall(Vector3.up * 8, true);
            }
        }
    }
    /// <summary>
    /// Runs once per rendered frame rather than per physics step, after a 0.2 s delay. Each body
    /// gets direction * Grav * gravityScale toward its nearest in-range center, and no force at all
    /// beyond AttractionDistance.
    /// </summary>
    public IEnumerator Gravity()
    {
        yield return new WaitForSeconds(0.2f);
        while (true)
        {
            foreach (Rigidbody2D RB in AllRBs)
            {
                Vector2 RelativeGrav = Vector2.zero;
                float ComparatedGravDistance = AttractionDistance;
                for (int i = 0; i < GravityCenters.Length; i++)
                {
                    float GravDistance = Vector2.Distance(RB.transform.position, GravityCenters[i].transform.position) - GravityCenters[i].Radius;
                    if (GravDistance < ComparatedGravDistance)
                    {
                        ComparatedGravDistance = GravDistance;
                        RelativeGrav = (Vector2)GravityCenters[i].transform.position - (Vector2)RB.transform.position;
                        RelativeGrav = RelativeGrav.normalized * Grav;
                    }
                }
                // A body named "Bottom" on a Thumb root also sets that Thumb's ThumbUp to the
                // direction away from its center.
                if(RB.name == "Bottom" && RB.transform.root.GetComponent<Thumb>() != null)
                {
                    RB.transform.root.GetComponent<Thumb>().ThumbUp = -RelativeGrav.normalized;
                }
                RB.AddForce(RelativeGrav * RB.gravityScale);
            }
            yield return null;
        }
    }
    #endregion
}
