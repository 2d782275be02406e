/*
 * Runs one play session in a scene. It holds a static instance, fades the scene in and shows the
 * current level's tutorial prompts. At the end it shows a final score panel with a tip and either
 * a question or the normal buttons. Pause, menu return and level advance go through the static
 * cameraActive flag, Time.timeScale and GlobalData. Scene changes always pass through the
 * LoadingScreen scene after the fader tween starts. Other objects call in to play sounds and
 * particles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour {

    public static GameController instance;

    public TweenAlpha                           finalScorePanelTween;
    public TweenAlpha                           pausePanelTween;

    public Text                                 janText;

    public TweenAlpha                           normalButtonsTween;

    public List<string>                         janStrings;

    public Text                                 finalScrapLabel;
    public TweenPosition                        finalScrapTween;
    public TweenPosition                        perfectStarTween;
    public TweenPosition                        finalOkButtonTween;
	public TweenScale 							perfectStarFillTween;

    public LearnMoreController                  learnMorePanel;

    public int scrappedCount;
    public Text scrappedCountLabel;

    public AudioClip                    successSound;
    public AudioClip                    failSound;
    public AudioClip                    destroySound;
    public AudioClip                    selectSound;
    public AudioClip                    unselectSound;
    public AudioClip                    perfectSound;

    public ParticleSystem               destroyParticles;

    // ========
    // Modes
    // ========
    bool                                paused;
    bool                                cameraStateOnPause;
    /// <summary>
    /// Static so other scripts can read it. Start resets it to false so each scene begins with it
    /// off, and pause saves and restores it.
    /// </summary>
    public static bool                  cameraActive = false;
    string                              currentMode;
    Coroutine                           currentRoutine;

    public string currentLevelTag;
    public TweenAlpha fader;

    public List<TweenAlpha> tuts_Level1;
    public List<TweenAlpha> tuts_Level2;
    public List<TweenAlpha> tuts_Level3;
    public List<TweenAlpha> tuts_Level4;

    public LearnMoreQuestionsController questionsController;

    void Awake () {
        if (instance != null) {
            // Destroy(this) removes only the component; the earlier controller stays the instance.
            Destroy(this);
            return;
        }
        instance = this;

        // Set fully opaque, then after one second the fader tween plays in reverse.
        fader.GetComponent<CanvasGroup>().alpha = 1;
        Task.DeferredCall(1f, () => {
            fader.PlayReverse_FromBeginning();
        });
    }

    IEnumerator Start () {
        #region "rotations setting"
        // Landscape is disabled and upside-down portrait allowed. Setting Portrait before
        // AutoRotation puts the screen upright first, then lets it turn between the two portrait
        // orientations.
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;
        Screen.autorotateToPortraitUpsideDown = true;
        Screen.orientation = ScreenOrientation.Portrait;
        Screen.orientation = ScreenOrientation.AutoRotation;
        #endregion

        if (AudioManager.instance != null) {
            AudioManager.instance.SetupButtonClickSounds();
        }
        if (MusicCoordinator.instance != null) {
            MusicCoordinator.SetupOnNewScene();
        }
        scrappedCountLabel.text = scrappedCount.ToString();

        cameraActive = false;

        // Hides every level's tutorial prompts so that only the current level's are shown after
        // the 1.5 second wait.
        for (int i = 0; i < tuts_Level1.Count; i++) {
            tuts_Level1[i].PlayReverse();
        }
        for (int i = 0; i < tuts_Level2.Count; i++) {
            tuts_Level2[i].PlayReverse();
        }
        for (int i = 0; i < tuts_Level3.Count; i++) {
            tuts_Level3[i].PlayReverse();
        }
        for (int i = 0; i < tuts_Level4.Count; i++) {
            tuts_Level4[i].PlayReverse();
        }

        yield return new WaitForSeconds( 1.5f );

        // Indices 0 to 2 reveal prompts one at a time, 0.7 seconds apart. Index 3 shows them all
        // at once, and other indices show none.
        if (GlobalData.currentLevelIndex == 0) {
            for (int i = 0; i < tuts_Level1.Count; i++) {
                tuts_Level1[i].PlayForward();
                yield return new WaitForSeconds(0.7f);
            }
        }
        if (GlobalData.currentLevelIndex == 1) {
            for (int i = 0; i < tuts_Level2.Count; i++) {
                tuts_Level2[i].PlayForward();
                yield return new WaitForSeconds(0.7f);
            }
        }
        if (GlobalData.currentLevelIndex == 2) {
            for (int i = 0; i < tuts_Level3.Count; i++) {
                tuts_Level3[i].PlayForward();
                yield return new WaitForSeconds(0.7f);
            }
        }
        if (GlobalData.currentLevelIndex == 3) {
            for (int i = 0; i < tuts_Level4.Count; i++) {
                tuts_Level4[i].PlayForward();
            }
        }

        yield return null;
    }

    void Update () {
        // Keyboard shortcuts: W ends the level at once, and C erases all saved PlayerPrefs,
        // including completed levels.
        if (Input.GetKeyUp(KeyCode.W)) {
            EndGame();
        }
        if (Input.GetKeyUp(KeyCode.C)) {
            PlayerPrefs.DeleteAll();
        }
    }

    void LoadAndStart () {
        scrappedCount = 0;
        scrappedCountLabel.text = "0";
    }

    public void Success () {
        if (currentRoutine != null) {
            StopCoroutine( currentRoutine );
        }
        AudioManager.instance.PlaySFXClip(successSound);
    }

	public void SuccessContinueButton_OnTap ()  {
	}

	public void EndGame () {
        #region tutorial var logic handler
        for (int i = 0; i < tuts_Level1.Count; i++) {
            tuts_Level1[i].PlayReverse();
        }
        for (int i = 0; i < tuts_Level2.Count; i++) {
            tuts_Level2[i].PlayReverse();
        }
        for (int i = 0; i < tuts_Level3.Count; i++) {
            tuts_Level3[i].PlayReverse();
        }
        for (int i = 0; i < tuts_Level4.Count; i++) {
            tuts_Level4[i].PlayReverse();
        }
        #endregion

        // Cleared so no earlier tip shows during the half-second wait in finalScreenRoutine.
        janText.text = string.Empty;

        finalScrapLabel.text = scrappedCount.ToString();

        finalScorePanelTween.PlayForward();
        normalButtonsTween.PlayReverse();

        StartCoroutine( finalScreenRoutine() );
	}

    IEnumerator finalScreenRoutine () {
        if (currentRoutine != null) {
            StopCoroutine( currentRoutine );
        }

        yield return new WaitForSeconds( 0.5f );

        string  janString = GlobalData.GetJanString();
        bool    showLearnMoreButton = false;
        // Every fourth level shows a question instead of the buttons: index 3 gives (3 + 1) % 4 ==
        // 0, as do 7 and 11, while index 2 gives 3.
        if ((GlobalData.currentLevelIndex + 1) % 4 == 0) {
            showLearnMoreButton = true;
        }

        janText.text = janString;

        yield return new WaitForSeconds( 0.25f );

        if (showLearnMoreButton) {
            questionsController.ShowQuestion();
        } else {
            normalButtonsTween.PlayForward();
        }
    }

	public void FinalOKButton_OnTap () {
		finalScorePanelTween.PlayReverse();
		fader.PlayForward();
		Task.DeferredCall(0.7f, () => {
			// Example with four levels: index 3 gives 4 >= 4, so the menu loads. Index 2 advances
			// to 3 and loads that level through GameScene. The 0.7 second delay lets the fader
			// play first.
			if (GlobalData.currentLevelIndex + 1 >= GlobalData.levels.Count) {
                GlobalData.nextSceneToLoad = "MainMenu";
				
                SceneManager.LoadScene("LoadingScreen");
			} else {
                GlobalData.currentLevelIndex++;
                GlobalData.levelSelectedFromMenu = GlobalData.levels[GlobalData.currentLevelIndex];
                GlobalData.nextSceneToLoad = "GameScene";

                SceneManager.LoadScene("LoadingScreen");
			}
		});
	}

    public void ReturnToMenu () {
        cameraActive = false;
        fader.PlayForward();
        // Resets time in case the menu is left while paused at timeScale 0.
        Time.timeScale = 1;
		GlobalData.nextSceneToLoad = "MainMenu";
        
		Task.DeferredCall(0.5f, () => {
			SceneManager.LoadScene("LoadingScreen");
		});
    }

	public void PlayDestroyParticles (Vector3 position) {
		// Moves the one shared particle system to the spot before playing, so overlapping calls
		// reuse a single emitter.
		destroyParticles.transform.position = position;
        destroyParticles.Play();
	}

    public void PlayDestroySound () {
		AudioManager.instance.PlaySFXClip(destroySound, true);
    }

    public void PlaySelectSound () {
		AudioManager.instance.PlaySFXClip(selectSound);
    }

    public void PlayUnSelectSound () {
		AudioManager.instance.PlaySFXClip(unselectSound);
    }

	public void HomeButton_OnTap () {
		// While the pause panel tween is enabled, this method and the pause methods return without
		// changing anything.
		if (pausePanelTween.isActiveAndEnabled) {
			return;
		}
		if (currentRoutine != null) {
			StopCoroutine( currentRoutine );
		}

		Unpause();
		ReturnToMenu();
	}

    public void Pause () {
		if (pausePanelTween.isActiveAndEnabled) {
			return;
		}
        pausePanelTween.PlayForward();
        // Remembered so that Unpause restores the camera flag rather than forcing it on.
        cameraStateOnPause = cameraActive;
        cameraActive = false;
        // A zero timeScale also halts WaitForSeconds in coroutines such as Start.
        Time.timeScale = 0;
        paused = true;
    }

    public void Unpause () {
		if (pausePanelTween.isActiveAndEnabled) {
			return;
		}
        pausePanelTween.PlayReverse();
        cameraActive = cameraStateOnPause;
        Time.timeScale = 1;
        paused = false;
    }

    public void TogglePause () {
		if (pausePanelTween.isActiveAndEnabled) {
			return;
		}
        // Flipped first, so the branch picks the opposite of the current state.
        paused = !paused;
        if (paused) {
            Pause();
        } else {
            Unpause();
        }
    }
}
