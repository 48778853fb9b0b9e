// Stand-in for the ad and analytics plug-ins (Cute.OmotePlugin, Cute.CyPush, Zucks ad network):
// each prints what it would show or send.
using UnityEngine;

namespace Cute
{
	public class AdViewPromise
	{
		readonly string kind;
		public AdViewPromise(string kind) { this.kind = kind; }
		public void remove() => Engine.Print("[ad] remove " + kind);
	}

	public static class OmotePlugin
	{
		public static void SendConversion(string uuid) => Engine.Print("[analytics] conversion " + uuid);
		public static void SendSession() => Engine.Print("[analytics] session");
		public static AdViewPromise ShowAdAutoSize(string kind, string position, int a, int b)
		{
			Engine.Print("[ad] show " + kind + " " + position);
			return new AdViewPromise(kind);
		}
		public static int getAdHeight() => 0;
		public static void SendEvent(int eventId, string action, string label, string orderId, string sku) =>
			Engine.Print(string.Format("[analytics] event {0} {1} {2} {3} {4}", eventId, action, label, orderId, sku).TrimEnd());
	}

	public class CyPush : MonoBehaviour { }
}

public class ZucksAdNetworkBanner : MonoBehaviour
{
	public void Show() => Engine.Print("[ad] zucks banner show");
	public void ShowRelative() => Engine.Print("[ad] zucks banner show relative");
	public void Hide() => Engine.Print("[ad] zucks banner hide");
}

public class ZucksAdNetworkInterstitial : MonoBehaviour
{
	public void ShowInterstitial() => Engine.Print("[ad] zucks interstitial show");
	public void HideInterstitial() => Engine.Print("[ad] zucks interstitial hide");
}
