/*
 * Holds one player's settings: whether it is AI-driven, its health, sizes, forces and unconscious
 * time, its material and colour, and the selection button that created it. The short constructor
 * copies every tuning value from GameControl.Control.DefaultPlayer, while the long one takes each
 * of them as an argument.
 */
using UnityEngine;

public class Player 
{
	public bool AI;
	public float Health;
	private float topSize;
	public float TopSize;
	public float BottomSize;
	public int TensionForce;
	public int TumbleForce;
	public Material Mat;
	public Color PlayerColor;
	public float UnconsciousTime;
	public int PlayerNbr;

	public PlayerSelection ButtonToPress;

	public Player(bool ai, float health, float topsize, float bottomsize, int tensionforce, int tumbleforce, int playerNBR, float unconsciousTime, PlayerSelection buttonToPress)
	{
		PlayerNbr = playerNBR;
		AI = ai;
		Mat = GameControl.Control.PlayerMats[playerNBR];
		// Numbers 0 and 1 take colour 0 and every higher number takes colour 1, so player 3 gets
		// PlayerColors[1]; the material is picked per number instead.
		PlayerColor = GameControl.Control.PlayerColors [playerNBR > 1 ? 1 : 0];
		Health = health;
		TopSize = topsize;
		BottomSize = bottomsize;
		TensionForce = tensionforce;
		TumbleForce = tumbleforce;
		UnconsciousTime = unconsciousTime;	
		ButtonToPress = buttonToPress;
	}

	public Player(bool ai, int playerNBR, PlayerSelection buttonToPress)
	{
		PlayerNbr = playerNBR;

		AI = ai;
		PlayerColor = GameControl.Control.PlayerColors [playerNBR > 1 ? 1 : 0];
		Mat = GameControl.Control.PlayerMats[playerNBR];
		Health = GameControl.Control.DefaultPlayer.Health;
		TopSize = GameControl.Control.DefaultPlayer.TopSize;
		BottomSize = GameControl.Control.DefaultPlayer.BottomSize;
		TensionForce = GameControl.Control.DefaultPlayer.TensionForce;
		TumbleForce = GameControl.Control.DefaultPlayer.TumbleForce;
		UnconsciousTime = GameControl.Control.DefaultPlayer.UnconsciousTime;	
		ButtonToPress = buttonToPress;
	}
}
