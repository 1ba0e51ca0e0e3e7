using UnityEngine;

/// <summary>
/// The game's analytics calls. There is no analytics service: each call writes one log line with
/// its name and values, and the log is the record.
/// </summary>
public static class EventManager
{
	public const int DIAMOND_GET_EVENT_SCORE_RACE_EAT = 1;

	public const int DIAMOND_COST_EVENT_UNLOCK_DINO = 2;

	public static void loginEvent()
	{
		Debug.Log("event login");
	}

	public static void startScoreGame()
	{
		Debug.Log("event startScoreGame");
	}

	public static void costDiamondEvent(int eventId, int diamond, int cost)
	{
		Debug.Log("event costDimond " + eventId + " left " + diamond + " cost " + cost);
	}

	public static void selectDinoEvent(int id)
	{
		Debug.Log("event selectDino " + id);
	}

	public static void getDiamondEvent()
	{
		Debug.Log("event getDimond");
	}

	public static void tryRechargeEvent(int dollars)
	{
		Debug.Log("event tryRecharge " + dollars);
	}

	public static void rechargeEvent(int dollars)
	{
		Debug.Log("event recharge " + dollars);
	}
}
