/*
 * Checks the end of a game and the best score: the bill that turns score into diamonds, retrying
 * or going back to the menu, the score list kept across starts, and the score blinking once the
 * best is passed.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScoreTests
{
	[Fact]
	public void GameOver_BillTurnsScoreIntoDiamonds_ThenRetryOrMenu()
	{
		Scene s = Play.Start();
		s.Run("changeStateGame");
		s.game.score = 1000;
		Play.Die();
		Assert.EndsWith("anim=die", s.ScreenLine());
		s.Run("restart");
		Assert.True(Play.Dino.ondie);
		Play.Wait(100);
		Assert.Contains("gameOver=Game Over", s.ScreenLine());
		// 1000 points are billed as 2 diamonds, added to the 100 held at start and saved as 102.
		Assert.Contains("bill=+2", s.ScreenLine());
		Assert.Equal(102, PlayerPrefs.GetInt("Diamond"));
		s.Run("restart");
		Assert.False(Play.Dino.ondie);
		Assert.DoesNotContain("gameOver=", s.ScreenLine());
		Assert.Contains("hearts=3/3", s.ScreenLine());
		s.Run("restart2");
		Assert.Contains("best=1000 diamonds=102", s.ScreenLine());
	}

	[Fact]
	public void FinishedGames_EnterTheScoreList_KeptAcrossStarts()
	{
		Scene s = Play.Start();
		s.Run("changeStateGame");
		s.Run("jump");
		Play.Wait(45);
		Play.Die();
		Play.Wait(10);
		s.Run("restart2");
		s.Run("changeStateGame");
		s.game.score = 7;
		Play.Die();
		s = Scene.Build(1);
		Assert.Contains("best=7", s.ScreenLine());
		s.Run("showScoreList");
		// The 7-point game comes first and the one-jump game of 1 point after it, each with the
		// road it ended on.
		Assert.Contains("scoreList=7 (Road 0); 1 (Road 1)", s.ScreenLine());
		s.Run("showScoreList");
		Assert.DoesNotContain("scoreList=", s.ScreenLine());
	}

	[Fact]
	public void PassingTheBest_BlinksTheScore_UntilTheMenu()
	{
		Play.Start();
		PlayerPrefs.SetString("scoreList", "2:1,");
		Scene s = Scene.Build(7);
		Text score = Play.Field<Text>(s.game, "tscore");
		s.Run("changeStateGame");
		s.Run("jump");
		Play.Wait(45);
		Assert.False(score.GetComponent<Flash>().enabled);
		s.Run("jump");
		Play.Wait(45);
		// The saved list makes 2 the best, so the second jump's 3 points take the score past it
		// and the blinking starts.
		Assert.Equal(1 + 3, s.game.score);
		bool[] shown = new bool[20];
		for (int i = 0; i < shown.Length; i++)
		{
			Play.Wait(1);
			shown[i] = score.enabled;
		}
		Assert.Contains(false, shown);
		Assert.Contains(true, shown);
		s.Run("restart2");
		Assert.False(score.GetComponent<Flash>().enabled);
		Assert.True(score.enabled);
	}
}
