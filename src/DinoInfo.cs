/// <summary>
/// Saved progress of one unlocked dino: id, level and experience.
/// </summary>
public class DinoInfo
{
	public int id;

	public int level;

	public int exp;

	public DinoInfo(int i, int j, int k)
	{
		id = i;
		level = j;
		exp = k;
	}
}
