using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs actions later on a runner that outlives scene loads, so a call made just before a scene
/// change still happens.
/// </summary>
public class Task : MonoBehaviour {
	private static Task runner;

	/// <summary>
	/// Runs the action after that many seconds of game (scaled) time.
	/// </summary>
	public static void DeferredCall (float seconds, Action action) {
		if (runner == null) {
			runner = new GameObject ("Task").AddComponent<Task> ();
			DontDestroyOnLoad (runner.gameObject);
		}
		runner.StartCoroutine (Call (seconds, action));
	}

	private static IEnumerator Call (float seconds, Action action) {
		yield return new WaitForSeconds (seconds);
		action ();
	}
}
