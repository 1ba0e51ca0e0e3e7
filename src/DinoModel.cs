/// <summary>
/// One kind of dino: its hearts, run speed (spd), jump height (str), jump speed (agi), animation
/// clips, skill with its percentage, and price in diamonds.
/// </summary>
public class DinoModel
{
	public const int SKILL_ID_1_MORE_SCORE_1 = 1;

	public const int SKILL_ID_3_COMBO_DOUBLE_1 = 3;

	public const int SKILL_ID_4_SPEED_1 = 4;

	public const int SKILL_ID_5_BILL_ADD_1 = 5;

	public const int SKILL_ID_6_NOT_FEAR_REX = 6;

	private const int EXP_PER_LEVEL = 50;

	public int id;

	public int maxHp;

	public float spd;

	public float str;

	public float agi;

	public string state_idle = "idle";

	public string state_run = "run";

	public string state_jump = "jump";

	public string state_die = "die";

	public int skillId;

	public float skillPct;

	public int price;

	public DinoModel(int id, int maxHp, float spd, float str, float agi, int skillId, float skillPct, int price)
	{
		this.id = id;
		this.maxHp = maxHp;
		this.spd = spd;
		this.str = str;
		this.agi = agi;
		this.skillId = skillId;
		this.skillPct = skillPct;
		this.price = price;
	}

	/// <summary>
	/// The exp that ends a level: 50 for level 1, 100 for level 2, and so on.
	/// </summary>
	public static int getLevelMaxExp(int level)
	{
		return level * EXP_PER_LEVEL;
	}

	/// <summary>
	/// Adds exp and raises the level each time it reaches the level's maximum, keeping the rest;
	/// true when the level went up.
	/// </summary>
	public static bool addExp(DinoInfo info, int exp)
	{
		bool levelUp = false;
		info.exp += exp;
		while (info.exp >= getLevelMaxExp(info.level))
		{
			info.exp -= getLevelMaxExp(info.level);
			info.level++;
			levelUp = true;
		}
		return levelUp;
	}
}
