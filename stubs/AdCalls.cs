// Stand-in for the ad services: says which ad the game asked for; none is shown and the rewarded
// ad never grants anything.
using UnityEngine;

public class AdCalls : MonoBehaviour
{
	public void UnityInterstitial()
	{
		Debug.Log("ad: Unity interstitial asked for; no ad is shown here");
	}

	public void AdmobInterstitial()
	{
		Debug.Log("ad: AdMob interstitial asked for; no ad is shown here");
	}

	public void AdMobRewarded()
	{
		Debug.Log("ad: AdMob rewarded ad asked for; no ad is shown here and nothing is granted");
	}
}
