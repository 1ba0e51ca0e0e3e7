/*
 * Checks the first start and basic play: what a first run logs and saves, the ten roads and the
 * menu screen, the jump to road one, moving with buttons and keys, and how chained jumps score and
 * recycle roads.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstRun_CreatesPrefsRoadsAndMenu()
	{
		StringWriter log = new StringWriter();
		// Console output is caught while the scene builds, so the login event and the ad request
		// can be found in it, and restored afterwards.
		Console.SetOut(log);
		Scene s = Play.Start(returning: false);
		Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
		Assert.Contains("event login", log.ToString());
		Assert.Contains("interstitial asked", log.ToString());
		Assert.Equal(10, Game.roadMap.Count);
		Assert.Equal(100, PlayerPrefs.GetInt("Diamond"));
		Assert.Contains("best=0 diamonds=100 dinoInfo=Lv 1  0/50", s.ScreenLine());
		Assert.EndsWith("dino=0,0,0 road=0 anim=idle", s.ScreenLine());
		Vector3 camera = Camera.main.transform.position;
		Play.Wait(10);
		Assert.NotEqual(camera.x, Camera.main.transform.position.x);
	}

	[Fact]
	public void ReturningPlayer_JumpsToRoadOne()
	{
		Scene s = Play.Start();
		Assert.False(s.game.needGuide);
		s.Run("changeStateGame");
		s.Run("jump");
		Play.Wait(45);
		Assert.Contains("road=Road 1", s.ScreenLine());
		Assert.Equal(1, s.game.score);
	}

	[Fact]
	public void Moves_WithButtonsAndKeys_WithinRunRadio()
	{
		Scene s = Play.Start();
		s.Run("changeStateGame");
		s.Run("right");
		Play.Wait(20);
		Assert.Equal(3f, Play.X, 3);
		s.Run("stop");
		Play.Wait(5);
		Assert.Equal(3f, Play.X, 3);
		s.Run("key a");
		Play.Wait(400);
		// Holding the a key for 400 steps takes the dino no farther left than -30.
		Assert.Equal(-30f, Play.X);
		s.Run("key none");
		Play.Wait(5);
		Assert.Equal(-30f, Play.X);
	}

	[Fact]
	public void Jumps_LatePressKept_ChainTiers_RoadsRecycled()
	{
		Scene s = Play.Start();
		s.Run("changeStateGame");
		Play.Wait(100);
		s.Run("jump");
		Play.Wait(10);
		// Early in a jump a press is dropped.
		s.Run("jump");
		Play.Wait(37);
		Assert.Equal(1, Play.Dino.roadId);
		s.Run("jump");
		Play.Wait(38);
		// Late in a jump it is kept for the landing.
		s.Run("jump");
		Play.Wait(50);
		Assert.Equal(3, Play.Dino.roadId);
		for (int road = 4; road <= 5; road++)
		{
			s.Run("jump");
			Play.Wait(45);
		}
		Assert.Equal("Road 5", Play.Field<UnityEngine.UI.Text>(s.game, "troad").text);
		// 1x, then 1.2x of road 2, then 1.5x of roads 3 to 5.
		Assert.Equal(1 + 2 + 4 + 6 + 7, s.game.score);
		// After five jumps the ten roads in play have ids 2 to 11, so roads 0 and 1 have been
		// reused further ahead.
		Assert.Equal(Enumerable.Range(2, 10), Game.roadMap.Values.Cast<Road>().Select(r => r.id).OrderBy(id => id));
	}
}
