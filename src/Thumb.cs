/*
 * Drives a springy three-body character: this object is the bottom circle, with child "Center" and
 * "Top" bodies held together by three spring joints and drawn as one smoothed line. Outside
 * replay, each frame Update recomputes direction vectors, reads the hold button (or runs the AI
 * routine), shortens or restores the springs when the press state changes, applies tension and
 * tumble forces, turns the end bodies and redraws the line. GetCollision can knock the character
 * out or pass the chaser role to another Thumb. Record, PlayRecorded and EraseRecorded keep eight
 * parallel per-frame lists that share one frame index. InitializeThumb runs in Awake and must come
 * before the Infos setter, which uses the renderers and joints it creates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;


/// <summary>
/// The rewind methods take an int frame index into the recorded lists.
/// </summary>
public class Thumb : MonoBehaviour, IRewindalble<int>
{
    #region variables
    Player infos;
    public bool AI;
    /// <summary>
    /// Deadlines pushed forward by AIReflexTime while the AI is in the opposite state, so each
    /// state lasts at most (press) or at least (release) about AIReflexTime; see AITest.
    /// </summary>
    float AIPressTime;
    float AIReleaseTime;
    RaycastHit2D AITestHit;
    public float AIReflexTime = 1;
    public bool AIGoRight;
    private bool AIIsRight;
    [HideInInspector]
    public Vector2 ThumbUp;
    Vector2 ThumbDirection;
    Vector2 ThumbDirection90;
    Vector2 BottomToCenterMiddle;
    Vector2 CenterToTopMiddle;
    /// <summary>
    /// 0 when bottom and top are at their minimum spring distance, 1 at the maximum, clamped
    /// between.
    /// </summary>
    float TensionRatio;
    float Dot;
    float Dot90;
    float ThumbDotDirection;
    float ThumbDotDirectionMoved;
    bool Grounded;
    bool Controlable = true;
    /// <summary>
    /// True means the button is not held; Update sets it false while held, and PressedState reads
    /// it.
    /// </summary>
    bool Touched;
    /// <summary>
    /// Last applied spring state, kept so springs and sounds change only on a press or release
    /// edge.
    /// </summary>
    bool Pressed;
    public LayerMask WhatIsGround;
    SpringJoint2D BottomToCenter;
    SpringJoint2D CenterToTop;
    SpringJoint2D BottomToTop;

    GameObject HeadGO;
    GameObject FaceGO;
    SpriteRenderer HeadRenderer;
    SpriteRenderer FaceRenderer;
    public Sprite[] Heads;
    int head;
    public Sprite[] Faces;
    public Sprite[] ChaserFaces;
    int face;
    LineRenderer ThumbBottomToCenterLine;
    public Material ThumbBodyMat;
    public Material ThumbHeadMat;
    Color playerColor; 
    public PhysicsMaterial2D BottomPhMat;
    public PhysicsMaterial2D TopPhMat;
    public float TopScale;
    float CenterScale;
    public float BottomScale;
    float BottomToCenterMaxDistance;
    float CenterToTopMaxDistance;
    float BottomToCenterMinDistance;
    float CenterToTopMinDistance;
    float BottomToTopMinDistance;
    float BottomToTopMaxDistance;
    GameObject Top;
    GameObject Center;
    Rigidbody2D TopRb;
    public Rigidbody2D CenterRb;
    Rigidbody2D BottomRb;
    CircleCollider2D TopCc;
    CircleCollider2D CenterCc;
    CircleCollider2D BottomCc;
    float ThumbTopAngle;
    float ThumbCenterAngle;
    float ThumbBottomAngle;
    public int TensionForce;
    public int TumbleForce;
    Vector2 TumblePower;
    bool TumbleMoving;
    int TumbleBias;
    [Range(0, 1)]
    public float SpringDampRatio;
    public float SpringFrequency;
    int Smoothness;
    public bool chaser;
    bool Unconscious;
    bool pined = true;
    float TimetoGetUp;
    bool ChangeTarget = true;
    Transform ChaseTr;
    Thumb chaseSc;
    [HideInInspector]
    public Transform CenterRace;
    Vector2 ChaseUp;
    float ChaseDot;
    float PreviousChaseDot90;
    float ChaseDot90;
    #region Our collections
    /// <summary>
    /// One entry per recorded frame; all eight lists are appended and removed together, so a frame
    /// index means the same moment in each.
    /// </summary>
    List<Vector2> ThumbTopPositions;
    List<Vector2> ThumbTCenterPositions;
    List<Vector2> ThumbBottomPositions;
    List<Vector2> ThumbTopVelocity;
    List<Vector2> ThumbCenterVelocity;
    List<Vector2> ThumbBottomVelocity;
    List<int> ThumbFace;
    List<int> ThumbHead;
    #endregion

    AudioSource Noize;
    public AudioClip[] WinSounds;
    public AudioClip[] CrouchSounds;
    public AudioClip[] JumpSounds;

    #region getters et setters
    /// <summary>
    /// Assigning copies the player's material, sizes and forces, then resets scales and spring
    /// lengths.
    /// </summary>
    public Player Infos { get { return infos; } set { infos = value; GetInfos(); ResetThumb(); } }
    int Head { get { return head; } set { head = value; HeadRenderer.sprite = Heads[value]; } }
    /// <summary>
    /// Uses ChaserFaces while Chaser, else Faces; both arrays need indices 0 and 1, since
    /// StayUnconscious sets 1.
    /// </summary>
    int Face { get { return face; } set { face = value; FaceRenderer.sprite = Chaser ? ChaserFaces[value] : Faces[value]; } }
    public Color PlayerColor { get { return playerColor; } set { playerColor = value; ThumbBottomToCenterLine.SetColors(value, value); } }
    /// <summary>
    /// Setting true registers this Thumb as GameControl.Control.Cat; reassigning Face to itself
    /// swaps the sprite to the other face array.
    /// </summary>
    public bool Chaser { get { return chaser; } set { chaser = value; if (value) { GameControl.Control.Cat = this; }; Face = Face; } }
    /// <summary>
    /// Pinning makes the bottom body kinematic and removes control; unpinning restores both.
    /// </summary>
    public bool Pined { get { return pined; } set { Controlable = !value; pined = value; BottomRb.isKinematic = value; } }
    /// <summary>
    /// The value must be non-null because its transform is read at once.
    /// </summary>
    public Thumb ChaseSc { get { return chaseSc; } set { chaseSc = value; ChaseTr = value.transform; ChangeTarget = true; } }
    #endregion
    #endregion

    #region initialization
    void Awake()
    {
        // Added at runtime and routed to the FX mixer group, so FX volume settings apply to these
        // sounds.
        Noize = gameObject.AddComponent<AudioSource>();
        Noize.outputAudioMixerGroup = MusicControl.Control.MixerFX;
        InitializeThumb();
        ThumbTopPositions = new List<Vector2>();
        ThumbTCenterPositions = new List<Vector2>();
        ThumbBottomPositions = new List<Vector2>();
        ThumbTopVelocity = new List<Vector2>();
        ThumbCenterVelocity = new List<Vector2>();
        ThumbBottomVelocity = new List<Vector2>();
        ThumbFace = new List<int>();
        ThumbHead = new List<int>();

    }
    #endregion

    #region update and main calc loop
    void Update()
    {
        // During replay nothing is simulated here; PlayRecorded places the bodies instead.
        if (!ReplayMode.ReplayControl.Replay)
        {
            CalculateThumbVectors();
            // Point probe below the bottom circle along -ThumbUp: half of BottomScale plus 0.3, so
            // with BottomScale 1 it tests 0.8 units below the centre.
            Grounded = Physics2D.OverlapPoint((Vector2)transform.position - ThumbUp * BottomScale / 2 - ThumbUp * 0.3f, WhatIsGround);
            // When not controllable (pinned or knocked out), Touched is forced true, which relaxes
            // the springs.
            if (Controlable)
            {
                if (Infos.AI)
                {
                    AITest();
                }
                else if (Input.GetKey(Infos.ButtonToPress.ButtonToPress) || Infos.ButtonToPress.Press)
                {
                    // Holding the key or the button's Press flag means crouch; PressedState turns
                    // this into shortened springs.
                    Touched = false;

                }
                else
                {
                    Touched = true;
                }
            }
            else
            {
                Touched = true;
            }
            // PressedState must run first, since it switches spring lengths on an edge before the
            // forces for that state are applied.
            ThumbTense(PressedState());
            RotateBothEnds();
            CreateCurveLines();
        }
    }

    public void GetCollision(string CollisionName, GameObject CollisionGO, float Force)
    {

        // A knockout needs this Thumb's Top to strike a body named "Bottom" with force of at least
        // 15, not while rewinding, not when already out, and only when GameControl.Control.Ko is
        // set; it lasts 5 seconds. Player numbers above 1 use display slot 1, others slot 0.
        if (CollisionName == "Top" && Force >= 15 && CollisionGO.name == "Bottom" && !ReplayMode.ReplayControl.Rewind && !Unconscious && GameControl.Control.Ko)
        {
            LaunchUnconscious(5);
            GameControl.Control.GenerateDisplay(transform.position + transform.position.normalized * 2, GameControl.Control.PlayersInfosToDisplay[Infos.PlayerNbr > 1 ? 1 : 0]);
        }
        // The Center and Top children carry no Thumb, so hits on them never go further here.
        Thumb Th = CollisionGO.GetComponent<Thumb>();
        if (Th != null)
        {
            // Shared cooldown: a tag moves TimeToTouchAgain TouchTime ahead, hands the chaser role
            // to the other Thumb, knocks it down for the same time and pushes this Center away
            // with force 1500.
            if (Time.time > GameControl.Control.TimeToTouchAgain)
            {
                if (Chaser)
                {
                    if (!Th.Chaser)
                    {
                        Debug.Log("current" + GameControl.Control.TimeToTouchAgain);
                        GameControl.Control.TimeToTouchAgain = Time.time + GameControl.Control.TouchTime;
                        Debug.Log("next" + GameControl.Control.TimeToTouchAgain);
                        Chaser = false;
                        Th.Chaser = true;
                        Th.LaunchUnconscious(GameControl.Control.TouchTime);
                        CenterRb.AddForce((Center.transform.position - Th.Center.transform.position).normalized * 1500);
                    }
                }
            }

        }
    }
    public void LaunchUnconscious(float timeDown)
    {
        // A later call changes the deadline the running coroutine is polling, so knockouts extend
        // or shorten without starting a second coroutine.
        TimetoGetUp = Time.time + timeDown;

        if (!Unconscious)
        {
            StartCoroutine(StayUnconscious());
        }
    }
    IEnumerator StayUnconscious()
    {
        // Face 1 is shown while down and face 0 once control returns.
        Face = 1;
        Unconscious = true;
        Controlable = false;
        while (Time.time < TimetoGetUp)
        {
            yield return null;
        }
        Controlable = true;
        Unconscious = false;
        Face = 0;

    }


    #endregion

    #region infos setter/ reset
    public void GetInfos()
    {
        ThumbBodyMat = Infos.Mat;
        ThumbBottomToCenterLine.material = ThumbBodyMat;
        TopScale = Infos.TopSize;
        BottomScale = Infos.BottomSize;
        // Centre size is the mean of the ends: top 1 and bottom 2 give 1.5.
        CenterScale = (TopScale + BottomScale) / 2;
        TensionForce = Infos.TensionForce;
        TumbleForce = Infos.TumbleForce;
        PlayerColor = Infos.PlayerColor;
        // Player numbers 0 and 1 lean right, higher ones left; CalculateThumbVectors uses this for
        // every player, AI or not.
        AIGoRight = Infos.PlayerNbr < 2 ? true : false;
    }

    void InitializeThumb()
    {
        // The "Bottom" and "Top" names matter: GetCollision compares against them. All three
        // bodies go on layer 9.
        gameObject.name = "Bottom";
        Center = new GameObject("Center");
        Top = new GameObject("Top");
        Center.transform.parent = transform;
        Top.transform.parent = transform;
        gameObject.layer = 9;
        Center.layer = 9;
        Top.layer = 9;
        HeadGO = new GameObject("Head");
        FaceGO = new GameObject("Face");
        HeadGO.transform.position = Top.transform.position;
        HeadGO.transform.rotation = Top.transform.rotation;
        // The face sits one unit further toward negative z than the head.
        FaceGO.transform.position = Top.transform.position - Vector3.forward;
        FaceGO.transform.rotation = Top.transform.rotation;

        HeadGO.transform.parent = Top.transform;
        FaceGO.transform.parent = HeadGO.transform;

        HeadRenderer = HeadGO.AddComponent<SpriteRenderer>();
        FaceRenderer = FaceGO.AddComponent<SpriteRenderer>();
        Face = 0;

        BottomRb = gameObject.AddComponent<Rigidbody2D>();
        CenterRb = Center.AddComponent<Rigidbody2D>();
        TopRb = Top.AddComponent<Rigidbody2D>();

        gameObject.AddComponent<CollisionControl>();
        Center.AddComponent<CollisionControl>();
        Top.AddComponent<CollisionControl>();

        BottomRb.drag = 0.1f;
        TopRb.drag = 0.1f;

        // All three bodies are registered in GameControl.Control.AllRBs.
        GameControl.Control.AllRBs.Add(BottomRb);
        GameControl.Control.AllRBs.Add(CenterRb);
        GameControl.Control.AllRBs.Add(TopRb);

        BottomCc = gameObject.AddComponent<CircleCollider2D>();
        CenterCc = Center.AddComponent<CircleCollider2D>();
        TopCc = Top.AddComponent<CircleCollider2D>();



        BottomCc.sharedMaterial = BottomPhMat;
        CenterCc.sharedMaterial = BottomPhMat;
        TopCc.sharedMaterial = TopPhMat;

        BottomToCenter = gameObject.AddComponent<SpringJoint2D>();
        CenterToTop = Center.AddComponent<SpringJoint2D>();
        BottomToTop = Top.AddComponent<SpringJoint2D>();

        // Lets the top and bottom bodies collide with each other despite being joined.
        BottomToTop.enableCollision = true;

        BottomToCenter.connectedBody = CenterRb;
        CenterToTop.connectedBody = TopRb;
        BottomToTop.connectedBody = BottomRb;

        BottomToCenter.dampingRatio = SpringDampRatio;
        CenterToTop.dampingRatio = SpringDampRatio;
        BottomToTop.dampingRatio = SpringDampRatio;
        BottomToCenter.frequency = SpringFrequency;
        CenterToTop.frequency = SpringFrequency;
        // The direct bottom-to-top spring runs at half frequency, so it is softer than the two
        // chain springs.
        BottomToTop.frequency = SpringFrequency / 2;
        ThumbBottomToCenterLine = gameObject.AddComponent<LineRenderer>();


        ThumbBottomToCenterLine.useLightProbes = false;
        ThumbBottomToCenterLine.receiveShadows = false;
        ThumbBottomToCenterLine.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
    }
    public void ResetThumb()
    {
        Controlable = true;
        Head = 0;
        Face = 0;
        TopRb.velocity = Vector3.zero;
        CenterRb.velocity = Vector3.zero;
        BottomRb.velocity = Vector3.zero;
        // The line tapers from bottom to top, each end 0.1 wider than its circle.
        ThumbBottomToCenterLine.SetWidth(BottomScale + 0.1f, TopScale + 0.1f);
        Top.transform.localScale = new Vector3(TopScale, TopScale, TopScale);
        Center.transform.localScale = new Vector3(CenterScale, CenterScale, CenterScale);
        transform.localScale = new Vector3(BottomScale, BottomScale, BottomScale);
        // Max distances are sums of radii, mins are one circle's radius. With bottom 2, top 1,
        // centre 1.5: bottom-centre 1.75 and 1, centre-top 1.25 and 0.75, bottom-top 3 and 1.5.
        // Joints start at max, the relaxed state.
        BottomToCenterMaxDistance = (BottomScale + CenterScale) / 2;
        CenterToTopMaxDistance = (CenterScale + TopScale) / 2;
        BottomToCenterMinDistance = BottomScale / 2;
        CenterToTopMinDistance = CenterScale / 2;
        BottomToTopMinDistance = (BottomScale + TopScale) / 2;
        BottomToTopMaxDistance = CenterScale + (BottomScale + TopScale) / 2;
        BottomToCenter.distance = BottomToCenterMaxDistance;
        CenterToTop.distance = CenterToTopMaxDistance;
        BottomToTop.distance = BottomToTopMaxDistance;
    }
    public void PlacePlayer(Vector3 Pos)
    {

        transform.position = Pos;
        ThumbUp = GameControl.Control.FindUpVector(transform);
        // Stacks the bodies along ThumbUp: with sizes 2, 1.5 and 1 the top sits 3 units up and the
        // centre 1.75 up, offset 0.1 along world x.
        Top.transform.position = Pos + (Vector3)ThumbUp * (BottomScale + CenterScale * 2 + TopScale) / 2;
        Center.transform.position = Pos + (Vector3)ThumbUp * (BottomScale + CenterScale) / 2 + Vector3.right * 0.1f;
        CreateCurveLines();
        RotateBothEnds();
        Pined = true;
    }




    #endregion

    #region gameplay function
    void AITest()
    {
        // Bottom-to-top direction minus half the top's velocity direction; its dot with the left
        // perpendicular of ThumbUp decides whether the AI counts as leaning right.
        Vector2 HookDirection = ((Vector2)Top.transform.position - (Vector2)transform.position).normalized - TopRb.velocity.normalized * 0.5f;
        HookDirection.Normalize();

        var dot = Vector2.Dot(-HookDirection, new Vector2(-ThumbUp.y, ThumbUp.x));
        AIIsRight = dot > 0 ? true : false;
        #region mauvaisesrrrrreeeeeflexions


        // While held, the release deadline keeps moving ahead; the AI lets go once the press
        // deadline passes, or earlier when grounded, leaning toward its goal side and fairly
        // upright (|Dot| below 0.5). While released, the press deadline keeps moving ahead, and it
        // presses again once the release deadline has passed and it is grounded.
        if (!Touched)
        {
            AIReleaseTime = Time.time + AIReflexTime;
            if (Time.time < AIPressTime)
            {

                if (Grounded && AIGoRight == AIIsRight && Mathf.Abs(Dot) < 0.5f)
                {
                    Touched = true;
                }
                else
                {
                    Touched = false;
                }
            }
            else
            {
                Touched = true;
            }
        }
        else
        {
            AIPressTime = Time.time + AIReflexTime;
            if (Time.time > AIReleaseTime && Grounded)
            {
                Touched = false;
            }

        }
        #endregion
    }

    /// <summary>
    /// Converts Touched into the held state, calling ThumbSpringTense only when that state changes,
    /// so sounds play once per edge.
    /// </summary>
    private bool PressedState()
    {
        if (Touched)
        {
            if (Pressed)
            {
                ThumbSpringTense(false);
            }
            Pressed = false;

        }
        else
        {
            if (!Pressed)
            {
                ThumbSpringTense(true);
            }
            Pressed = true;
        }

        return Pressed;
    }
    private void ThumbTense(bool Tense)
    {
        if (Tense)
        {

            // Pulls the ends together, scaled by TensionRatio so the pull fades as the thumb
            // shortens, then by 0.2. When grounded and upright (|Dot| near 0) the top gets 1.5x
            // and the bottom 0.5x; lying sideways both get 1x.
            TopRb.AddForce(-ThumbDirection * TensionForce * TensionRatio * (Grounded ? Mathf.Lerp(1.5f, 1, Mathf.Abs(Dot)) : 1) * 0.2f);
            BottomRb.AddForce(ThumbDirection * TensionForce * TensionRatio * (Grounded ? Mathf.Lerp(0.5f, 1, Mathf.Abs(Dot)) : 1) * 0.2f);
            Tumble();
        }
        else
        {
            // Pushes the ends apart, fading toward full length via 1 - TensionRatio. With
            // TensionForce 100, ratio 0.2 and grounded: top 120, bottom 40.
            TopRb.AddForce(ThumbDirection * TensionForce * (1 - TensionRatio) * (Grounded ? 1.5f : 1));
            BottomRb.AddForce(-ThumbDirection * TensionForce * (1 - TensionRatio) * (Grounded ? 0.5f : 1));
        }
    }
    private void Tumble()
    {

        // The sideways force is split 0.625 to the top, 0.375 to the centre and -1 to the bottom,
        // so the net force is zero and only turning remains; it fades as the thumb lengthens.
        TumblePower = ThumbDotDirection * ThumbDirection90 * TumbleForce;
        TopRb.AddForce((TumblePower / 2) * (1 - TensionRatio) * 1.25f);
        CenterRb.AddForce((TumblePower / 2) * (1 - TensionRatio) * 0.75f);
        BottomRb.AddForce(-TumblePower * (1 - TensionRatio));
    }
    /// <summary>
    /// Pressing shortens all springs to their minimums and plays a random crouch sound at pitch 0.8
    /// to 1.2; releasing restores the maxima and plays the jump sound indexed by PlayerNbr, so
    /// JumpSounds needs an entry for each player number.
    /// </summary>
    private void ThumbSpringTense(bool SpringTense)
    {
        if (SpringTense)
        {

            BottomToCenter.distance = BottomToCenterMinDistance;
            CenterToTop.distance = CenterToTopMinDistance;
            BottomToTop.distance = BottomToTopMinDistance;
            Noize.pitch = Random.Range(0.8f, 1.2f);
            Noize.PlayOneShot(CrouchSounds[Random.Range(0, CrouchSounds.Length)]);

        }
        else
        {
            BottomToCenter.distance = BottomToCenterMaxDistance;
            CenterToTop.distance = CenterToTopMaxDistance;
            BottomToTop.distance = BottomToTopMaxDistance;
            Noize.Stop();
            Noize.PlayOneShot(JumpSounds[Infos.PlayerNbr]);
        }
    }
    #endregion

    #region animation calculation
    private void CalculateThumbVectors()
    {
        // Fallback when no up vector was set: opposite of the centre's velocity, which stays zero
        // if that velocity is zero.
        if (ThumbUp == Vector2.zero)
        {
            ThumbUp = -CenterRb.velocity.normalized;
        }
        ThumbDirection = ((Vector2)Top.transform.position - (Vector2)transform.position).normalized;
        // While grounded, tilts the direction by a quarter of its perpendicular toward the
        // AIGoRight side; in the air it is left unbiased.
        ThumbDirection = (ThumbDirection + new Vector2(-ThumbDirection.y, ThumbDirection.x).normalized * ((AIGoRight ? 1 : -1) * (Grounded ? 1 : 0) * 0.25f)).normalized;
        ThumbDirection90 = new Vector2(-ThumbDirection.y, ThumbDirection.x);
        Dot = Vector2.Dot(-ThumbDirection, new Vector2(-ThumbUp.y, ThumbUp.x));
        Dot90 = Vector2.Dot(-ThumbDirection, ThumbUp);
        // Size is (Dot90 + 1) / 2 and the sign comes from Dot: upright gives 0, sideways 0.5,
        // upside down 1.
        ThumbDotDirection = Dot > 0 ? (Dot90 + 1) * 0.5f : -(Dot90 + 1) * 0.5f;
        // With min 1.5 and max 3, a distance of 2.25 gives 0.5.
        TensionRatio = Mathf.Clamp01((Vector2.Distance(transform.position, Top.transform.position) - BottomToTopMinDistance) / (BottomToTopMaxDistance - BottomToTopMinDistance));

    }
    private void RotateBothEnds()
    {

        // The -90 and +90 offsets turn each end's local up axis along its segment, so both point
        // from the bottom toward the top.
        ThumbTopAngle = (Mathf.Atan2(Top.transform.position.y - Center.transform.position.y, Top.transform.position.x - Center.transform.position.x) * Mathf.Rad2Deg) - 90;
        ThumbBottomAngle = (Mathf.Atan2(transform.position.y - Center.transform.position.y, transform.position.x - Center.transform.position.x) * Mathf.Rad2Deg) + 90;

        TopRb.MoveRotation(ThumbTopAngle);
        BottomRb.MoveRotation(ThumbBottomAngle);

    }

    private void CreateCurveLines()
    {
        // Ends are pushed outward by each circle's radius, so the stroke reaches the circles'
        // outer edges.
        CurveLimb(ThumbBottomToCenterLine, transform.position + (transform.position - Center.transform.position).normalized * BottomScale / 2, Center.transform.position, Top.transform.position + (Top.transform.position - Center.transform.position).normalized * TopScale / 2, 1);
    }
    /// <summary>
    /// Depth moves the points along z; the middle point is 0.1 less than the ends.
    /// </summary>
    void CurveLimb(LineRenderer ThumbLine, Vector3 Start, Vector3 Middle, Vector3 End, int Depth)
    {
        Vector3[] ThumbPath = new Vector3[3];

        ThumbPath[0] = new Vector3(Start.x, Start.y, Start.z + Depth);
        ThumbPath[1] = new Vector3(Middle.x, Middle.y, Middle.z + Depth - 0.1f);
        ThumbPath[2] = new Vector3(End.x, End.y, End.z + Depth);

        // Each pass turns n points into 2n - 1: 3, 5, 9, then 17 vertices.
        ThumbPath = SmoothingPath(ThumbPath);
        ThumbPath = SmoothingPath(ThumbPath);
        ThumbPath = SmoothingPath(ThumbPath);


        ThumbLine.SetVertexCount(ThumbPath.Length);

        for (int i = 0; i < ThumbPath.Length; i++)
        {
            ThumbLine.SetPosition(i, ThumbPath[i]);
        }
    }

    /// <summary>
    /// Keeps the old points at even indices and inserts a point in each gap. That point averages
    /// point i pushed forward along its incoming direction and point i+1 pulled back along the
    /// direction from i+2, each by a quarter of the gap. The first gap uses the direction 0 to 1;
    /// the last uses the direction from the end point back toward the one before it.
    /// </summary>
    Vector3[] SmoothingPath(Vector3[] PathToSmooth)
    {
        Vector3[] newPath = new Vector3[PathToSmooth.Length * 2 - 1];

        // Obtenir les nouveaux points en fonction des anciens
        for (int i = 0; i < PathToSmooth.Length - 1; i++)
        {
            float lenght;
            Vector3 PreviousPt;

            Vector3 Pt2;
            Vector3 Pt3;
            if (i + 2 > PathToSmooth.Length - 1)
            {
                Pt2 = PathToSmooth[PathToSmooth.Length - 1];
                Pt3 = (PathToSmooth[PathToSmooth.Length - 2] - Pt2).normalized;
            }
            else
            {
                Pt2 = PathToSmooth[(i + 1 > PathToSmooth.Length - 1) ? i + 1 - PathToSmooth.Length : i + 1];
                Pt3 = (Pt2 - PathToSmooth[(i + 2 > PathToSmooth.Length - 1) ? i + 2 - PathToSmooth.Length : i + 2]).normalized;

            }
            if (i - 1 == -1)
            {
                PreviousPt = (PathToSmooth[1] - PathToSmooth[0]).normalized;
            }
            else
            {
                PreviousPt = (PathToSmooth[i] - PathToSmooth[(i - 1 == -1) ? PathToSmooth.Length - 1 : i - 1]).normalized;
            }


            lenght = (PathToSmooth[i] - Pt2).magnitude / 4;
            newPath[i * 2] = PathToSmooth[i];
            newPath[i * 2 + 1] = (PathToSmooth[i] + PreviousPt * lenght + (Pt2 + Pt3 * lenght)) / 2;

        }

        //Affecter les points lissés au tableau
        newPath[newPath.Length - 1] = PathToSmooth[PathToSmooth.Length - 1];

        PathToSmooth = new Vector3[newPath.Length];
        PathToSmooth = newPath;
        return newPath;
    }
    #endregion

    #region rewind management
    /// <summary>
    /// Rotations are not stored; PlayRecorded recomputes them from the positions.
    /// </summary>
    public void Record()
    {
        ThumbTopPositions.Add(Top.transform.position);
        ThumbTCenterPositions.Add(Center.transform.position);
        ThumbBottomPositions.Add(transform.position);
        ThumbTopVelocity.Add(TopRb.velocity);
        ThumbCenterVelocity.Add(CenterRb.velocity);
        ThumbBottomVelocity.Add(BottomRb.velocity);
        ThumbFace.Add(Face);
        ThumbHead.Add(Head);
    }
    public void ClearRecord()
    {
        ThumbTopPositions.Clear();
        ThumbTCenterPositions.Clear();
        ThumbBottomPositions.Clear();
        ThumbTopVelocity.Clear();
        ThumbCenterVelocity.Clear();
        ThumbBottomVelocity.Clear();
        ThumbFace.Clear();
        ThumbHead.Clear();
    }
    /// <summary>
    /// Velocities are restored as well, so physics continues with the recorded motion. Face picks
    /// its sprite array by the current Chaser value, and an index outside the lists throws.
    /// </summary>
    public void PlayRecorded(int FrameToPlay)
    {
        Top.transform.position = ThumbTopPositions[FrameToPlay];
        Center.transform.position = ThumbTCenterPositions[FrameToPlay];
        transform.position = ThumbBottomPositions[FrameToPlay];
        TopRb.velocity = ThumbTopVelocity[FrameToPlay];
        CenterRb.velocity = ThumbCenterVelocity[FrameToPlay];
        BottomRb.velocity = ThumbBottomVelocity[FrameToPlay];
        Face = ThumbFace[FrameToPlay];
        Head = ThumbHead[FrameToPlay];
        RotateBothEnds();
        CreateCurveLines();

    }
    /// <summary>
    /// RemoveAt shifts every later frame down by one in all eight lists.
    /// </summary>
    public void EraseRecorded(int FrameToErase)
    {
        ThumbTopPositions.RemoveAt(FrameToErase);
        ThumbTCenterPositions.RemoveAt(FrameToErase);

        ThumbBottomPositions.RemoveAt(FrameToErase);
        ThumbTopVelocity.RemoveAt(FrameToErase);
        ThumbCenterVelocity.RemoveAt(FrameToErase);
        ThumbBottomVelocity.RemoveAt(FrameToErase);
        ThumbFace.RemoveAt(FrameToErase);
        ThumbHead.RemoveAt(FrameToErase);
    }

    #endregion
}
