// Stand-in for the billing service (no store here): every purchase answers unpaid and grants
// nothing. Only a test's own call may set answerPaid; then it calls Game.inst.rechargeSuccessful
// as the store's callback does.
using UnityEngine;

public class IABManager : MonoBehaviour
{
	public static IABManager Instance;

	public bool answerPaid;

	private void Awake()
	{
		Instance = this;
	}

	public void PurchaseProduct(string productId)
	{
		if (!answerPaid)
		{
			Debug.Log("billing: " + productId + " not paid, nothing granted");
			return;
		}
		Game.inst.rechargeSuccessful(productId);
	}
}
