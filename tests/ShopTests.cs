/*
 * Checks the shop page: while it is open the menu's best line is hidden, and a purchase adds 200
 * diamonds only once the store answers that it was paid.
 */
using UnityEngine;
using Xunit;

public class ShopTests
{
	[Fact]
	public void Shop_ShowsOverTheMenu_GrantsOnlyWhatTheStorePaid()
	{
		Scene s = Play.Start();
		s.Run("recharge");
		Assert.Contains("shop=", s.ScreenLine());
		Assert.DoesNotContain("best=", s.ScreenLine());
		s.Run("recharge1");
		Assert.Contains("diamonds=100", s.ScreenLine());
		IABManager.Instance.answerPaid = true;
		s.Run("recharge1");
		Assert.Contains("diamonds=300", s.ScreenLine());
		Assert.Equal(300, PlayerPrefs.GetInt("Diamond"));
		s.Run("recharge");
		Assert.DoesNotContain("shop=", s.ScreenLine());
		Assert.Contains("best=", s.ScreenLine());
	}
}
