/*
 * Shows the interstitial on Start and hides it when destroyed.
 */
using UnityEngine;

public class ZucksAdStartShowInterstitial : ZucksAdNetworkInterstitial
{

	void Start()
	{
		ShowInterstitial();
	}

	void OnDestroy()
	{
		HideInterstitial();
	}
}
