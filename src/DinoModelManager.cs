using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The dino panel of the menu: holds the table of dino models and their skills; its buttons
/// browse the models (a preview), unlock a locked one with diamonds and select an owned one.
/// </summary>
public class DinoModelManager : MonoBehaviour
{
	public static DinoModelManager inst;

	private static List<DinoModel> models = new List<DinoModel>();

	[SerializeField]
	private Text infoText;

	private DinoModel shownModel;

	/// <summary>
	/// Fills the table once. Dino 0, which a first run owns, has no skill and costs nothing.
	/// </summary>
	public static void init()
	{
		if (models.Count > 0)
		{
			return;
		}
		models.Add(new DinoModel(0, 3, 0.15f, 5f, 0.2f, 0, 0f, 0));
		models.Add(new DinoModel(1, 3, 0.16f, 5f, 0.2f, DinoModel.SKILL_ID_1_MORE_SCORE_1, 10f, 150));
		models.Add(new DinoModel(2, 4, 0.15f, 5.5f, 0.2f, DinoModel.SKILL_ID_3_COMBO_DOUBLE_1, 50f, 300));
		models.Add(new DinoModel(3, 3, 0.17f, 5f, 0.22f, DinoModel.SKILL_ID_4_SPEED_1, 20f, 500));
		models.Add(new DinoModel(4, 4, 0.16f, 5.5f, 0.22f, DinoModel.SKILL_ID_5_BILL_ADD_1, 25f, 800));
		models.Add(new DinoModel(5, 5, 0.18f, 6f, 0.25f, DinoModel.SKILL_ID_6_NOT_FEAR_REX, 100f, 1200));
	}

	public static DinoModel getModel(int id)
	{
		return models[id];
	}

	private void Awake()
	{
		inst = this;
	}

	private void Start()
	{
		shownModel = Game.dinoModel;
		resetExpInfo();
	}

	/// <summary>
	/// The model's skill percentage when it has that skill, else 0; it grows by 1 a level above
	/// the first, up to twice the base.
	/// </summary>
	public float getSkillValue(DinoInfo info, DinoModel model, int skillId)
	{
		if (model.skillId != skillId)
		{
			return 0f;
		}
		return Mathf.Min(model.skillPct + (info.level - 1), model.skillPct * 2f);
	}

	public void resetExpInfo()
	{
		DinoInfo info;
		if (Game.dinoLockMap.TryGetValue(shownModel.id, out info))
		{
			infoText.text = "Lv " + info.level + "  " + info.exp + "/" + DinoModel.getLevelMaxExp(info.level);
		}
		else
		{
			infoText.text = shownModel.price.ToString();
		}
	}

	public void next()
	{
		show((shownModel.id + 1) % models.Count);
	}

	public void previous()
	{
		show((shownModel.id + models.Count - 1) % models.Count);
	}

	private void show(int id)
	{
		shownModel = models[id];
		Game.inst.changeDinoModel(shownModel);
		resetExpInfo();
	}

	/// <summary>
	/// Selects the shown dino; a locked one is first bought, and stays locked when the diamonds
	/// don't cover its price.
	/// </summary>
	public void select()
	{
		if (!Game.dinoLockMap.ContainsKey(shownModel.id))
		{
			if (!Game.inst.costDiamond(shownModel.price, EventManager.DIAMOND_COST_EVENT_UNLOCK_DINO))
			{
				return;
			}
			Game.inst.unlockDino(shownModel.id);
		}
		Game.inst.changeDino(shownModel);
		resetExpInfo();
	}
}
