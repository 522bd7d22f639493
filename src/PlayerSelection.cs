/*
 * Menu button for one player slot that maintains that slot's entry in
 * GameControl.Control.PlayersInfos. Each order first removes the first entry with this slot number
 * and then adds a new Player. MovePlayer then finds that entry, hands it to the slot's Thumb and
 * places the Thumb on a circle.
 */
using UnityEngine;

public class PlayerSelection : Menu
{
    public int PlayerNBR;
    [HideInInspector]
    public Thumb Player;
    void Start()
    {
        InitializeButton();

        StartCoroutine(BounceScale());
        StartCoroutine(TestInput());

        ButtonRenderer.color = GameControl.Control.PlayerColors [(PlayerNBR > 1 ? 1 : 0)];

        // PlayerSc is indexed by the same slot number as the Player entries, and Player stays null
        // until Start has run.
        Player = GameControl.Control.PlayerSc [PlayerNBR];
    }

    #region Menu Switch

    public override void OrderAIPlayer()
    {
        ClearPlayer ();

        GameControl.Control.PlayersInfos.Add (new Player (true, PlayerNBR, this));

        MovePlayer ();
    }

    public override void OrderPlayer()
    {
        ClearPlayer ();

        GameControl.Control.PlayersInfos.Add (new Player (false, PlayerNBR, this));

        MovePlayer ();
    }

    public override void OrderNoPlayer()
    {
        ClearPlayer ();

        GameControl.Control.PlayersInfos.Add (new Player (false, PlayerNBR, this));

        MovePlayer ();

        ClearPlayer ();

        // The entry just added is removed again, but the Thumb keeps the Infos that MovePlayer
        // gave it and is moved to y 100, so slot 0 lands at x -20.
        Player.PlacePlayer (new Vector3 (PlayerNBR * 10 - 20, 100, 0));
    }

    #endregion

    #region PlayerMod

    void MovePlayer()
    {
        Vector3 PlayerPos = Vector3.zero;
        PlayerPos.z = 0;
        for (int i = 0; i < GameControl.Control.PlayersInfos.Count; i++) 
        {
            if (GameControl.Control.PlayersInfos [i].PlayerNbr == PlayerNBR) 
            {
                Player.Infos = GameControl.Control.PlayersInfos [i];

                // Each slot sits 90 degrees further round a circle of radius 8, starting at -45
                // degrees: slot 0 gives x = sin(-45°)·8 ≈ -5.66 and y = cos(-45°)·8 ≈ 5.66.
                float Angle = (((-PlayerNBR * 90) - 45) * Mathf.Deg2Rad);

                PlayerPos.x = Mathf.Sin (Angle) * 8;
                PlayerPos.y = Mathf.Cos (Angle) * 8;

                Player.PlacePlayer (PlayerPos);
                break;
            }
        }
    }

    void ClearPlayer()
    {
        for(int i = 0; i < GameControl.Control.PlayersInfos.Count; i++)
        {
            if(GameControl.Control.PlayersInfos[i].PlayerNbr == PlayerNBR)
            {
                GameControl.Control.PlayersInfos.RemoveAt(i);
                break;
            }
        }
    }

    #endregion
}
