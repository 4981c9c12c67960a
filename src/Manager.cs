public static class Manager
{
	/// <summary>
	/// Ends the round: play stops, the game is over, one more game is passed (PinManager cycles its
	/// modes by it) and the high score keeps at least the round's score.
	/// </summary>
	public static void GameOverEvent()
	{
		GlobalData.isInGamePlay = false;
		GlobalData.isGameOver = true;
		GlobalData.GamePassed++;
		if (ScoreManager.score > GlobalData.highScore)
		{
			GlobalData.highScore = ScoreManager.score;
		}
	}
}
