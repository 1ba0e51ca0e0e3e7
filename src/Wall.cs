using UnityEngine;

/// <summary>
/// A wall between two roads. Road places up to maxBorn of them at bornPoint x values, each moved
/// by up to randRange; walls are taller than any jump, so a dino passes only through the gaps.
/// </summary>
public class Wall : MonoBehaviour
{
	public int maxBorn;

	public float[] bornPoint;

	public float randRange;

	[SerializeField]
	private float halfWidth;

	[SerializeField]
	private float halfDepth;

	[SerializeField]
	private float height;

	public bool checkDinoInHurtRegion(DinoControl dino)
	{
		Vector3 d = dino.transform.position - transform.position;
		return Mathf.Abs(d.x) < halfWidth && Mathf.Abs(d.z) < halfDepth && dino.transform.position.y < height;
	}
}
