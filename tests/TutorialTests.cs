/*
 * Walks a first-time player through the tutorial: only the guided button answers, its icon is
 * shown and turned, and after the guided moves on roads one and two the guide ends and is saved as
 * done.
 */
using UnityEngine;
using Xunit;

public class TutorialTests
{
	[Fact]
	public void FirstRun_GuidesTheButtons_RoadByRoad_ThenIsSavedAsDone()
	{
		Scene s = Play.Start(returning: false);
		Assert.True(s.game.needGuide);
		s.Run("changeStateGame");
		Play.Wait(1);
		// Only the right button is clickable at first: the others do nothing.
		s.Run("jump");
		s.Run("left");
		Play.Wait(5);
		Assert.EndsWith("dino=0,0,0 road=0 anim=idle", s.ScreenLine());
		Transform icon = Play.Field<GameObject>(Play.Field<GuideButton>(s.game, "rightBtn"), "guideIcon").transform;
		Assert.True(icon.gameObject.activeSelf);
		Assert.NotEqual(0f, icon.eulerAngles.z);
		foreach (string line in new[] { "right", "wait 40", "jump", "wait 45", "right", "wait 70", "jump", "wait 45", "left", "wait 50" })
		{
			s.Run(line);
		}
		// Two guided right presses and one left leave the dino at x 8 on road 2.
		Assert.Equal(8f, Play.X);
		Assert.Equal(2, Play.Dino.roadId);
		foreach (string line in new[] { "left", "jump", "wait 45", "jump", "wait 45" })
		{
			s.Run(line);
		}
		Assert.Equal(3, Play.Dino.roadId);
		Assert.False(s.game.needGuide);
		Assert.Equal(1, PlayerPrefs.GetInt("guide"));
	}
}
