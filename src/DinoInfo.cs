/// <summary>
/// Saved progress of one unlocked dino: its id, level and experience.
/// </summary>
public class DinoInfo
{
	public int id;

	public int level;

	public int exp;

	public DinoInfo(int id, int level, int exp)
	{
		this.id = id;
		this.level = level;
		this.exp = exp;
	}
}
