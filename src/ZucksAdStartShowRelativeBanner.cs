/*
 * Calls ShowRelative on Start and Hide when destroyed.
 */
using UnityEngine;

public class ZucksAdStartShowRelativeBanner : ZucksAdNetworkBanner
{

	void Start()
	{
		ShowRelative();
	}

	void OnDestroy()
	{
		Hide();
	}
}
