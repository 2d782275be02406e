// A small working replacement of the NGUI tweens (UITweener, TweenAlpha, TweenPosition, TweenScale, RealTime):
// a tween is enabled while it plays, moves its factor on unscaled time and disables itself at the end.
using UnityEngine;

public static class RealTime {
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

public abstract class UITweener : MonoBehaviour {
	public float duration = 0.3f;
	public float tweenFactor;
	float direction = 1f;

	public void PlayForward () { Play (true); }
	public void PlayReverse () { Play (false); }
	public void Play (bool forward) {
		direction = forward ? 1f : -1f;
		enabled = true;
	}

	/// <summary>Back to the start of the direction last played, without playing.</summary>
	public void ResetToBeginning () {
		tweenFactor = direction < 0f ? 1f : 0f;
		Sample (tweenFactor, false);
	}

	void Update () {
		tweenFactor += direction * (duration > 0f ? RealTime.deltaTime / duration : 1f);
		bool finished = tweenFactor >= 1f || tweenFactor <= 0f;
		tweenFactor = Mathf.Clamp01 (tweenFactor);
		Sample (tweenFactor, finished);
		if (finished) enabled = false;
	}

	public void Sample (float factor, bool isFinished) { OnUpdate (factor, isFinished); }
	protected abstract void OnUpdate (float factor, bool isFinished);
}

/// <summary>Drives the CanvasGroup alpha of its object.</summary>
public class TweenAlpha : UITweener {
	public float from = 0f;
	public float to = 1f;
	protected override void OnUpdate (float factor, bool isFinished) {
		GetComponent<CanvasGroup> ().alpha = Mathf.Lerp (from, to, factor);
	}
}

public class TweenPosition : UITweener {
	public Vector3 from;
	public Vector3 to;
	protected override void OnUpdate (float factor, bool isFinished) {
		transform.localPosition = Vector3.Lerp (from, to, factor);
	}
}

public class TweenScale : UITweener {
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	protected override void OnUpdate (float factor, bool isFinished) {
		transform.localScale = Vector3.Lerp (from, to, factor);
	}
}
