using System.Collections;
using UnityEngine;

/// <summary>
/// Shared sizes of the track and the random helpers that the roads and the game use.
/// </summary>
public static class DEF
{
	/// <summary>
	/// Distance from one road to the next and the length of every jump; walls and trees stand
	/// half way, at borny+4.15 and borny+4.2.
	/// </summary>
	public const float JumpLength = 8.3f;

	/// <summary>
	/// An int from min up to max, max excluded; float bounds are truncated.
	/// </summary>
	public static int randomInt(float min, float max)
	{
		return Random.Range((int)min, (int)max);
	}

	public static float random(float min, float max)
	{
		return Random.Range(min, max);
	}

	/// <summary>
	/// k different ints from 0 to n-1 in random order, all n of them when k is larger.
	/// </summary>
	public static ArrayList randomList(int n, int k)
	{
		ArrayList pool = new ArrayList();
		for (int i = 0; i < n; i++)
		{
			pool.Add(i);
		}
		ArrayList result = new ArrayList();
		while (result.Count < k && pool.Count > 0)
		{
			int j = randomInt(0, pool.Count);
			result.Add(pool[j]);
			pool.RemoveAt(j);
		}
		return result;
	}
}
