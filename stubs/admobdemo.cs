// Stand-in for the ad service (no ads here): the component beside Game that would load and show
// interstitial ads. It only logs that no ad is shown.
using UnityEngine;

public class admobdemo : MonoBehaviour
{
	public void initAdmob()
	{
		Debug.Log("admob: no ad service here");
	}

	public void showInsertAD()
	{
		Debug.Log("admob: interstitial asked, no ad shown");
	}
}
