using UnityEngine;

/// <summary>
/// Anything that stands on a lane: a car, the T-rex, an iron car, a hole or an item. bx is the
/// half-length along x and high the height of the top; Road moves the cars of type CAR_TYPE_CAR.
/// </summary>
public class Car : MonoBehaviour
{
	public const int CAR_TYPE_CAR = 0;

	public const int CAR_TYPE_MAINHOLE = 1;

	public const int CAR_TYPE_HEART = 2;

	public const int CAR_TYPE_DIAMOND = 3;

	private const float REX_STEP = 0.1f;

	private const float IRON_RANGE = 40f;

	public int id;

	public float speed;

	public int line;

	public float high;

	public int type;

	public bool isTrex;

	public bool isIron;

	public float bx;

	public int value;

	public int updateDiamondRoad;

	[SerializeField]
	private float bz = 1.5f;

	private float ironStep = 0.1f;

	public bool checkDinoInTopRegion(DinoControl dino)
	{
		Vector3 d = dino.transform.position - transform.position;
		return Mathf.Abs(d.x) < bx && Mathf.Abs(d.z) < bz;
	}

	public bool checkDinoInHurtRegion(DinoControl dino)
	{
		return checkDinoInTopRegion(dino) && dino.transform.position.y < high;
	}

	/// <summary>
	/// The T-rex walks toward the player while the player lives on its lane and fears it.
	/// </summary>
	public void rexLogic()
	{
		DinoControl dino = Game.dino;
		if (dino.ondie || dino.roadId != line || !dino.fearTrex)
		{
			return;
		}
		float dx = Mathf.Clamp(dino.transform.position.x - transform.position.x, -REX_STEP, REX_STEP);
		transform.position = new Vector3(transform.position.x + dx, transform.position.y, transform.position.z);
	}

	/// <summary>
	/// An iron car walks to and fro along its lane, turning at the ends of the range that Road
	/// places it in.
	/// </summary>
	public void ironLogic()
	{
		float x = transform.position.x + ironStep;
		if (x <= -IRON_RANGE || x >= IRON_RANGE)
		{
			ironStep = -ironStep;
		}
		transform.position = new Vector3(x, transform.position.y, transform.position.z);
	}
}
