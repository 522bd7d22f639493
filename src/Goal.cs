using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This holds the Goal Scripts.
/// </summary>
public class Goal : BackGroundProps, IRewindalble<int>
{
    /// <summary>
    /// This holds the GoalAudioSource
    /// </summary>
    [HideInInspector] public AudioSource GoalSounds;

    /// <summary>
    /// This is used to determine if we already scored
    /// </summary>
    private bool Scored;

    /// <summary>
    /// This is used to determine the side of the ball
    /// </summary>
   private int BallPos;

    /// <summary>
    /// This is used to determine the side of the ball
    /// </summary>
    private int PreviousBallPos;

    /// <summary>
    /// This holds the goal power
    /// </summary>
    public int GoalPower = 500;

    /// <summary>
    /// This holds the top part of the goal, which is used to determine whether the ball is inside of it.
    /// </summary>
    public Transform GoalTop;

    /// <summary>
    /// This holds the lower part of the goal, which is used to determine whether the ball is inside of it.
    /// </summary>
    public Transform GoalBottom;

    /// <summary>
    /// This holds the top part of the goal, cast as a Vector2.
    /// </summary>
    private Vector2 P1;

    /// <summary>
    /// This holds the bottom part of the goal, cast as a Vector2.
    /// </summary>
    private Vector2 P2;

    /// <summary>
    /// This holds the automatic GoalPosition.
    /// </summary>
    private List<Vector3> GoalPosition;

    /// <summary>
    /// This holds the automatic GoalVelocity.
    /// </summary>
    private List<Vector2> GoalVelocity;

    /// <summary>
    /// This holds the automatic GoalRotation.
    /// </summary>
    private List<Quaternion> GoalRotation;

    /// <summary>
    /// This holds the automatic GoalTorque.
    /// </summary>
    private List<float> GoalTorque;

    /// <summary>
    /// This initializes the lists above.
    /// </summary>
    void Awake()
    {
        GoalSounds = gameObject.AddComponent<AudioSource>();
        GoalSounds.outputAudioMixerGroup = MusicControl.Control.MixerFX;

        GoalPosition = new List<Vector3>();
        GoalVelocity = new List<Vector2>();
        GoalRotation = new List<Quaternion>();
        GoalTorque = new List<float>();

        RB = gameObject.GetComponent<Rigidbody2D>();
        // Raising the center of mass changes how the goal swings under the torque from Relocate.
        RB.centerOfMass = Vector2.up * 3f;
    }

    /// <summary>
    /// This relocates the element. Only used by Capital tiles.
    /// </summary>
    /// <param name="position"></param>
    /// <param name="direction"></param>
    public override void Relocate(Vector3 position, Vector2 direction)
    {
        // The push scales with the distance to the target, so the goal eases toward the new spot
        // rather than jumping.
        RB.AddForce((position - transform.position) * 200f);

        Direction = direction;

        // Dot up
        Dot = Vector2.Dot(transform.up, Direction);

        // Dot up
        Dot = Vector2.Dot(transform.up, Direction);

        // Dot right 
        Dot90 = Vector2.Dot(transform.right, Direction);

        // Angular Finish
        FinalDot = Dot > 0 ? (Dot90 + 1) * 0.5f : -(Dot90 + 1) * 0.5f;

        RB.AddTorque(-FinalDot * 200);
    }

    private void OnTriggerStay2D(Collider2D Col)
    {
        // If it's the ball
        if (Col.gameObject.tag == "Ball" && !ReplayMode.ReplayControl.Rewind && GameControl.Control.Playing)
        {
            // Determine P1 and P2
            P1 = GoalTop.position;
            P2 = GoalBottom.position;

            // Determine the ball according to the variables above.
            // (x2 - x1) * (y0 - y1) - (y2 - y1) * (x0 - x1)
            BallPos = Mathf.RoundToInt(Mathf.Sign((P2.x - P1.x) * (Col.transform.position.y - P1.y) - (P2.y - P1.y) * (Col.transform.position.x - P1.x)));

            // If the ball switched sides
            if (PreviousBallPos == -BallPos)
            {
                GoalSounds.PlayOneShot(MusicControl.Control.Buzzer, 2f);

                // Add score
                if (!Scored && !GameControl.Control.Scored)
                {
                    Scored = true;
                    // The push follows the side the ball ended on, carrying it on through the
                    // goal; the same sign is passed to Score to pick the side.
                    Col.GetComponent<Rigidbody2D>().AddForce(BallPos * transform.right * GoalPower);
                    StartCoroutine(GameControl.Control.Score(BallPos));
                }
            }

            // Stored after the check so the next frame compares against this frame's side.
            PreviousBallPos = BallPos;
        }
    }

    private void OnTriggerExit2D(Collider2D Col)
    {
        if (Col.gameObject.tag == "Ball")
        {
            // Resetting on exit lets the same goal score again on the ball's next entry.
            Scored = false;
            BallPos = 0;
            PreviousBallPos = 0;
        }
    }

    #region Rewind Interface Implementation
    /// <summary>
    /// This adds the current element values to it's respective lists.
    /// </summary>
    public void Record()
    {
        GoalPosition.Add(transform.position);
        GoalVelocity.Add(RB.velocity);
        GoalRotation.Add(transform.rotation);
        GoalTorque.Add(RB.angularVelocity);
    }

    /// <summary>
    /// This clears all the lists to free memory.
    /// </summary>
    public void ClearRecord()
    {
        GoalPosition.Clear();
        GoalVelocity.Clear();
        GoalRotation.Clear();
        GoalTorque.Clear();
    }

    /// <summary>
    /// This plays the record lists back.
    /// </summary>
    /// <param name="FrameToPlay"></param>
    public void PlayRecorded(int FrameToPlay)
    {
        // All four lists are added to and removed from together, so one index selects a single
        // consistent frame; FrameToPlay must be below their count.
        transform.position = GoalPosition[FrameToPlay];
        RB.velocity = GoalVelocity[FrameToPlay];
        transform.rotation = GoalRotation[FrameToPlay];
        RB.angularVelocity = GoalTorque[FrameToPlay];
    }

    /// <summary>
    /// This erases recorded frames.
    /// </summary>
    /// <param name="FrameToErase"></param>
    public void EraseRecorded(int FrameToErase)
    {
        GoalPosition.RemoveAt(FrameToErase);
        GoalVelocity.RemoveAt(FrameToErase);
        GoalRotation.RemoveAt(FrameToErase);
        GoalTorque.RemoveAt(FrameToErase);
    }
    #endregion
}
