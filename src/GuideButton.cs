/*
 * Tutorial button gate: while clickAble it shows a spinning guide icon and lets click set onPress,
 * which Game polls; stop clears both.
 */
using UnityEngine;

public class GuideButton : MonoBehaviour
{
	[SerializeField]
	private GameObject guideIcon;

	private bool onGuide;

	public bool clickAble;

	public bool onPress;

	private void FixedUpdate()
	{
		if (clickAble)
		{
			guideIcon.SetActive(true);
			guideIcon.transform.eulerAngles = new Vector3(0f, 0f, guideIcon.transform.eulerAngles.z - 1f);
		}
		else
		{
			guideIcon.SetActive(false);
		}
	}

	public void click()
	{
		if (clickAble)
		{
			onPress = true;
		}
	}

	public void stop()
	{
		clickAble = false;
		onPress = false;
	}
}
