using UnityEngine;

/// <summary>
/// A screen item that follows a world object, such as a tutorial flag over its car: each fixed
/// step it sits at the object's screen point, uiY higher.
/// </summary>
public class UIItem : MonoBehaviour
{
	private GameObject target;

	private int uiY;

	public void bindObject(GameObject obj, int uiY)
	{
		target = obj;
		this.uiY = uiY;
	}

	private void FixedUpdate()
	{
		if (target)
		{
			Vector3 pos = Camera.main.WorldToScreenPoint(target.transform.position);
			transform.position = new Vector3(pos.x, pos.y + uiY, 0f);
		}
	}
}
