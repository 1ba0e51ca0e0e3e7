using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a short message in its panel for SHOW_STEPS fixed steps (about 2 s), then hides it.
/// </summary>
public class PopupManager : MonoBehaviour
{
	public const int MSG_NOT_ENOUGH_DIAMOND = 0;

	private const int SHOW_STEPS = 100;

	private static readonly string[] messages = { "Not enough diamonds" };

	private static PopupManager inst;

	[SerializeField]
	private GameObject msgPanel;

	[SerializeField]
	private Text msgText;

	private int delay;

	private void Awake()
	{
		inst = this;
	}

	public static void showMsg(int id)
	{
		inst.msgText.text = messages[id];
		inst.msgPanel.SetActive(true);
		inst.delay = SHOW_STEPS;
	}

	private void FixedUpdate()
	{
		if (delay > 0)
		{
			delay--;
			if (delay == 0)
			{
				msgPanel.SetActive(false);
			}
		}
	}
}
