/*
 * Loads the scene named in GlobalData.nextSceneToLoad asynchronously, or MainMenu after a
 * one-second wait when none is set, then yields each frame until loading finishes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour {
	public string sceneToLoad;

	private IEnumerator Start () {
		if (string.IsNullOrEmpty (GlobalData.nextSceneToLoad)) {
			sceneToLoad = "MainMenu";
			yield return new WaitForSeconds (1f); // delay to allow the webcomms object to do it's thing.
		} else {
			sceneToLoad = GlobalData.nextSceneToLoad;
		}
		
		AsyncOperation async = SceneManager.LoadSceneAsync(sceneToLoad);
		while (!async.isDone) {
			yield return null;
		}
	}
}
