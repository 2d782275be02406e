/*
 * Opens a named scene by storing it in GlobalData and loading LoadingScreen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour {

	public void Load (string sceneName) {
        GlobalData.nextSceneToLoad = sceneName;
        SceneManager.LoadScene("LoadingScreen");
	}
}
