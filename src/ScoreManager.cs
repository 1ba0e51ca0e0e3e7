using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The 10 best finished games, score and road, best first; saved to the "scoreList" pref as
/// "score:road," entries and shown in the score list panel.
/// </summary>
public class ScoreManager : MonoBehaviour
{
	private const int MAX_SCORES = 10;

	[SerializeField]
	private GameObject scorePanel;

	[SerializeField]
	private Text scoreText;

	private List<int[]> scores = new List<int[]>();

	public void load()
	{
		scores.Clear();
		// An empty pref, or the trailing comma, gives an empty entry, which is skipped.
		foreach (string entry in PlayerPrefs.GetString("scoreList").Split(','))
		{
			if (entry.Length > 0)
			{
				string[] parts = entry.Split(':');
				scores.Add(new int[] { int.Parse(parts[0]), int.Parse(parts[1]) });
			}
		}
	}

	public int getMaxScore()
	{
		return scores.Count > 0 ? scores[0][0] : 0;
	}

	public void setScore(int score, int road)
	{
		int i = 0;
		// This steps past equal scores, so a tie ranks below the older entry. An empty list
		// inserts at 0.
		while (i < scores.Count && scores[i][0] >= score)
		{
			i++;
		}
		scores.Insert(i, new int[] { score, road });
		// Only one entry is added per call, so dropping the one past the end keeps MAX_SCORES.
		if (scores.Count > MAX_SCORES)
		{
			scores.RemoveAt(MAX_SCORES);
		}
		string text = string.Empty;
		foreach (int[] s in scores)
		{
			text = text + s[0] + ":" + s[1] + ",";
		}
		PlayerPrefs.SetString("scoreList", text);
		PlayerPrefs.Save();
	}

	public void showScoreList()
	{
		scorePanel.SetActive(!scorePanel.activeSelf);
		List<string> lines = new List<string>();
		foreach (int[] s in scores)
		{
			lines.Add(s[0] + " (Road " + s[1] + ")");
		}
		scoreText.text = string.Join("\n", lines);
	}
}
