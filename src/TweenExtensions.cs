/// <summary>
/// Plays a tween in one direction from that direction's start, whatever state it was left in.
/// </summary>
public static class TweenExtensions {
	public static void PlayForward_FromBeginning (this UITweener tween) {
		tween.tweenFactor = 0f;
		tween.Sample (0f, false);
		tween.PlayForward ();
	}

	public static void PlayReverse_FromBeginning (this UITweener tween) {
		tween.tweenFactor = 1f;
		tween.Sample (1f, false);
		tween.PlayReverse ();
	}
}
