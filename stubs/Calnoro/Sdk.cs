// Stand-in for the maker's SDK (Calnoro.Net and Calnoro.SkillArcade). Sign-in, events, badges, ads and
// location are services and are not rebuilt: nobody is signed in unless a test's own call says so, and
// every call is recorded (events are also logged) so the host and the tests can see it.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo ("Tests")]

namespace Calnoro.Net {
	public static class WebComms {
		internal static bool signedIn;
		public static bool LoggedIn () { return signedIn; }
	}

	public class Pair<A, B> {
		public A first;
		public B second;
		public Pair (A first, B second) { this.first = first; this.second = second; }
	}

	public static class EventManagerBase {
		public static readonly List<string> calls = new List<string> ();

		static void Record (string call) {
			calls.Add (call);
			Debug.Log ("event: " + call);
		}
		public static void GiveBronzeBadge () { Record ("GiveBronzeBadge"); }
		public static void GiveSilverBadge () { Record ("GiveSilverBadge"); }
		public static void GiveGoldBadge () { Record ("GiveGoldBadge"); }
		public static void SendBadgeEvent () { Record ("SendBadgeEvent"); }
		public static void ReadyToShowBadges () { Record ("ReadyToShowBadges"); }
		public static void SendDataEvent (string eventName, List<Pair<string, string>> data) {
			Record ("SendDataEvent " + eventName + " " + string.Join (" ", data.Select (p => p.first + "=" + p.second)));
		}
	}
}

namespace Calnoro.SkillArcade {
	public static class CurrentSkiller {
		/// <summary>The signed-in player's id; "" for a guest.</summary>
		public static string skid = "";
		public static string GetSkid () { return skid; }
	}

	public class SkillArcadeUIManager {
		public static readonly SkillArcadeUIManager instance = new SkillArcadeUIManager ();
		public bool mainButtonShown;
		public void ShowMainButton () { mainButtonShown = true; }
		public void HideMainButton () { mainButtonShown = false; }
		public void ShowOfflineBronzeBadge () { Debug.Log ("notice: offline bronze badge"); }
	}

	public class DynamicAdManager {
		public static readonly DynamicAdManager instance = new DynamicAdManager ();
		public bool mainMenuAdsShown;
		public void ShowMainMenuAds (float delay, bool animate = true) { mainMenuAdsShown = true; }
		public void HideMainMenuAds () { mainMenuAdsShown = false; }
	}

	public class LocationService {
		public static readonly LocationService instance = new LocationService ();
		public bool started;
		public void StartLocationServices () { started = true; }
	}
}
