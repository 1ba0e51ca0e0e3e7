using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// While enabled, blinks the Text beside it: hidden and shown in turn every BLINK_STEPS fixed
/// steps. restore shows it again.
/// </summary>
public class Flash : MonoBehaviour
{
	private const int BLINK_STEPS = 10;

	private int count;

	private void FixedUpdate()
	{
		count++;
		if (count >= BLINK_STEPS)
		{
			count = 0;
			Text text = GetComponent<Text>();
			text.enabled = !text.enabled;
		}
	}

	public void restore()
	{
		count = 0;
		GetComponent<Text>().enabled = true;
	}
}
