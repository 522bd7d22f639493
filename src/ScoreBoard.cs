/*
 * Shows a score clamped at zero as a units digit and a tens digit, and records it once per frame
 * for ReplayMode, where frame numbers map directly to list positions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreBoard : MonoBehaviour, IRewindalble<int>
{
	public Text Units;
	public Text Decades;
	private int score;
	[HideInInspector]
	public int Score
	{
		get
		{
			return score;
		}
		set
		{
			score = value < 0 ? 0 : value;
			DisplayScore();
		}
	}

	private List<int> CurrentScore;

	void Awake () 
	{
		CurrentScore = new List<int>();
	}

	private void DisplayScore()
	{
		Units.text = (Score % 10).ToString();
		// Integer division already floors, so 57 shows 5 and 7, and 123 shows 12 in the tens text.
		Decades.text = (Mathf.FloorToInt(Score / 10)).ToString();
	}

	#region IRewindable Implement

	public void Record()
	{
		CurrentScore.Add (Score);
	}

	public void ClearRecord()
	{
		CurrentScore.Clear ();
	}

	public void PlayRecorded(int FrameToPlay)
	{
		Score = CurrentScore[FrameToPlay];
	}

	public void EraseRecorded(int FrameToErase)
	{
		CurrentScore.RemoveAt (FrameToErase);
	}
	#endregion
}
