using Calnoro.Net;
using Calnoro.SkillArcade;
using UnityEngine;

/// <summary>
/// Conditions are re-checked on every call, so once met, silver and gold are requested again on
/// each later call.
/// </summary>
public class BadgeGranter {
	private static bool offlineBronzeShown;

	public static void GrantBadges () {
		// read the different "stars" tho see if the player is ready for a badge

		int completedLevelCount = LevelCompleteInfo.CompleteCount;
		// Met once the saved answer count reaches questionsCount, 13.
		bool answeredEnoughQuestions = PlayerPrefs.GetInt (CurrentSkiller.GetSkid () + "questionsAnswered") >= questionsCount;
		bool exploredAllLinks = VisitedAllLinks ();
		bool earnedBadge = false;

		Debug.Log ("Levels Completed: " + completedLevelCount);

		// Equality, not >=, so bronze is requested only on a call made when exactly 14 levels are
		// complete.
		if (completedLevelCount == bronzeLevelCount) {
			EventManagerBase.GiveBronzeBadge ();
			earnedBadge = true;

			// Offline players still get the local bronze notice. Silver and gold need a login.
			if (!WebComms.LoggedIn ()) {
				SkillArcadeUIManager.instance.ShowOfflineBronzeBadge ();
				offlineBronzeShown = true;
			}
		}

		//If you are logged in and answered enough questions, give you a silver badge
		if (WebComms.LoggedIn () && answeredEnoughQuestions) {
			EventManagerBase.GiveSilverBadge ();
			earnedBadge = true;
		}

		//If you are logged in and you've explored all the links, gives you the gold badge
		if (WebComms.LoggedIn () && exploredAllLinks) {
			EventManagerBase.GiveGoldBadge ();
			earnedBadge = true;
		}

		// A single badge event is sent after all grants, and only when logged in.
		if (WebComms.LoggedIn () && earnedBadge) {
			EventManagerBase.SendBadgeEvent ();
			EventManagerBase.ReadyToShowBadges ();
		}

	}

	/// <summary>
	/// All six per-player link flags must equal 1. A missing key reads 0 and blocks the badge.
	/// </summary>
	static private bool VisitedAllLinks () {
		// Make sure they have visited all links before giving the badge
		return PlayerPrefs.GetInt (CurrentSkiller.GetSkid () + "ExploredLinkCarpenter", 0) == 1 &&
		PlayerPrefs.GetInt (CurrentSkiller.GetSkid () + "ExploredLinkMason", 0) == 1 &&
		PlayerPrefs.GetInt (CurrentSkiller.GetSkid () + "ExploredLinkLaborer", 0) == 1 &&
		PlayerPrefs.GetInt (CurrentSkiller.GetSkid () + "ExploredLinkOperator", 0) == 1 &&
		PlayerPrefs.GetInt (CurrentSkiller.GetSkid () + "ExploredLinkIronworker", 0) == 1 &&
		PlayerPrefs.GetInt (CurrentSkiller.GetSkid () + "ExploredLinkTrades", 0) == 1;
	}

	private static int bronzeLevelCount = 14;
	private static int silverLevelCount = 20;
	private static int goldLevelCount = 30;
	private static int questionsCount = 13;
}
