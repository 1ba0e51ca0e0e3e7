/*
 * Checks the dino rules from a player's side: jump points feeding experience and the level-up pop,
 * buying a locked dino with diamonds, the bought dino and its level coming back after a new start,
 * and what each dino's skill changes. Each test starts afresh with Play.Start, drives the game
 * with Scene.Run commands and loop steps, and reads the screen line, Game's static state and
 * PlayerPrefs.
 */
using UnityEngine;
using Xunit;

public class DinoTests
{
	[Fact]
	public void JumpPoints_GiveExp_LevelUpPops()
	{
		Scene s = Play.Start();
		s.Run("changeStateGame");
		// The start screen shows 0/50 at level 1, so 49 plus the jump's single point reaches 50
		// and the bar starts again at 0/100.
		Game.dinoLockMap[0].exp = 49;
		s.Run("jump");
		Play.Wait(1);
		Assert.Equal(2, Game.dinoLockMap[0].level);
		Assert.Contains("popLevelUp=Level Up", s.ScreenLine());
		Assert.Contains("exp=0/100", s.ScreenLine());
	}

	[Fact]
	public void LockedDino_WithTooFewDiamonds_StaysLocked_TheMessageHides()
	{
		Scene s = Play.Start();
		s.Run("next");
		Assert.Contains("dinoInfo=150", s.ScreenLine());
		s.Run("select");
		Assert.False(Game.dinoLockMap.ContainsKey(1));
		Assert.Contains("diamonds=100", s.ScreenLine());
		Assert.Contains("msg=Not enough diamonds", s.ScreenLine());
		Play.Wait(100);
		Assert.DoesNotContain("msg=", s.ScreenLine());
	}

	[Fact]
	public void UnlockedDino_IsPaidAndSaved_CurrentAtItsLevelAfterANewStart()
	{
		Scene s = Play.Start(diamonds: 1000);
		s.Run("next");
		s.Run("select");
		Assert.Contains("diamonds=850", s.ScreenLine());
		Assert.Equal("0:1:0,1:1:0,", PlayerPrefs.GetString("dinoList"));
		Assert.Equal(1, PlayerPrefs.GetInt("CurDinoId"));
		s.Run("changeStateGame");
		Game.dinoLockMap[1].exp = 49;
		s.Run("jump");
		Play.Die();
		s = Scene.Build(1);
		Assert.Equal(1, Game.dinoModel.id);
		Assert.Equal(0.16f, Play.Dino.runSpeed);
		Assert.Contains("dinoInfo=Lv 2  0/100", s.ScreenLine());
	}

	private static Scene owning(int id)
	{
		Scene s = Play.Start(diamonds: 5000);
		for (int i = 0; i < id; i++)
		{
			s.Run("next");
		}
		s.Run("select");
		return s;
	}

	private static int pointsFor15(Scene s, int combo)
	{
		s.game.combo = combo;
		s.game.addScore(15, 0);
		return s.game.score;
	}

	[Fact]
	public void EachSkill_ChangesItsRule()
	{
		// 10% more points, then a combo bonus of 3 * 10% of 15 that the combo skill raises by half.
		Assert.Equal(15, pointsFor15(owning(0), 0));
		// Only whole points are kept: 15 * 1.1 = 16.5 gives 16, 15 * 0.3 = 4.5 gives 4, and 4.5 *
		// 1.5 = 6.75 gives 6.
		Assert.Equal(16, pointsFor15(owning(1), 0));
		Assert.Equal(15 + 4, pointsFor15(owning(0), 3));
		Assert.Equal(15 + 6, pointsFor15(owning(2), 3));
		owning(3);
		Assert.Equal(0.8f, Game.spdpct);
		Scene s = owning(4);
		Play.Die();
		Assert.Equal(300, Play.Field<int>(s.game, "score2Diamond"));
		owning(5);
		Assert.False(Play.Dino.fearTrex);
	}
}
