using UnityEngine;

public class ScoreManager : MonoBehaviour
{
	/// <summary>
	/// The round's score.
	/// </summary>
	public static int score;
}
