/*
 * Builds the level-select screen from levelList at scene start and switches between the main menu,
 * level select and info panels. Start splits the levels into groups of four, instantiates a group
 * and a button per level with a blueprint preview, locks buttons behind tutorial progress, hands
 * the groups to the carousel and copies every level into GlobalData.levels for the game scene. The
 * static launchMenuToLevelSelect flag is set by PlayLevel, so when this scene loads again Awake
 * keeps the main button and ads hidden and Start opens level select directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenuController : MonoBehaviour
{
    public static MainMenuController instance;

    /// <summary>
    /// Static so it keeps its value across the scene reload after a level; nothing in this class
    /// sets it back to false.
    /// </summary>
    public static bool launchMenuToLevelSelect = false;

    public Animator mainMenuAnimator;
    public Animator levelSelectAnimator;
    public Animator menuCameraAnimator;
    public Carousel levelCarousel;
    public Transform levelScrollContent;
    public ScrollRect levelScrollRect;
    public LearnMoreController learnMorePanel;
    [HideInInspector]
    public List<LevelButton> levelButtons;
    [HideInInspector]
    public TweenAlpha faderTween;

    [HideInInspector]
    public List<TargetStateDataObject> levelList;

    public int numTutorialLevels = 4;
    public GameObject levelButtonPrefab;
    public GameObject levelButtonGroupPrefab;
    public List<RectTransform> levelGroups;

    private void Awake() {
		if (instance != null) {
            Destroy(this);
        }
        instance = this;
        
		if (launchMenuToLevelSelect == false) {
            Calnoro.SkillArcade.SkillArcadeUIManager.instance.ShowMainButton();
            Calnoro.SkillArcade.DynamicAdManager.instance.ShowMainMenuAds(2, false);
        }

		// The fader starts fully opaque and its tween is played in reverse after a delay of 1.
		faderTween.GetComponent<CanvasGroup>().alpha = 1;
        Task.DeferredCall(1, delegate {
            faderTween.PlayReverse_FromBeginning();
        });
        
        GlobalData.Init();
    }

    // Use this for initialization
    IEnumerator Start()
    {
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;
        Screen.autorotateToPortraitUpsideDown = true;
        // Setting Portrait first puts the screen upright before AutoRotation allows turning among
        // the still-enabled portrait orientations.
        Screen.orientation = ScreenOrientation.Portrait;
        Screen.orientation = ScreenOrientation.AutoRotation;

        // turn the camera back on so that spawning level buttons works
        ToggleCarousels(true);

        // clear out the global list
        GlobalData.levels.Clear();

        int levelsPerGroup = 4;
        // Ceiling division: 10 levels give 10 / 4 = 2 full groups plus 1 for the remainder, so 3
        // groups.
        int numberOfGroups = (levelList.Count / levelsPerGroup) + (levelList.Count % levelsPerGroup == 0 ? 0 : 1);

        int tutorialLevelsCompleted = 0;
        for (int i = 0; i < numberOfGroups; i++) {

            // INSTANTIATE GROUP

            levelGroups.Add(Instantiate(levelButtonGroupPrefab).GetComponent<RectTransform>());

            levelGroups[i].transform.SetParent(levelScrollContent);
            levelGroups[i].transform.localPosition = Vector3.zero;
            levelGroups[i].transform.localScale = Vector3.one;
            levelGroups[i].transform.localRotation = Quaternion.identity;
            levelGroups[i].GetComponent<LevelGroup>().blueprintObjects = new List<GameObject>();

            // Each group widens the scroll content by its own width plus 130 of spacing.
            levelScrollContent.GetComponent<RectTransform>().sizeDelta += new Vector2(levelGroups[i].GetComponent<RectTransform>().sizeDelta.x + 130.0f, 0);

			for (int j = 0; j < levelsPerGroup; j++) {
                // Example: group 2, slot 1 is level 9; with 10 levels, slots 2 and 3 of that group
                // are skipped.
                int levelIndex = i * levelsPerGroup + j;
                if (levelIndex >= levelList.Count)
                    continue;

                // INSTANTIATE BUTTON

                var currentButton = Instantiate(levelButtonPrefab).GetComponent<LevelButton>();
                currentButton.transform.SetParent(levelGroups[i].transform);                
                levelGroups[i].GetComponent<LevelGroup>().blueprintObjects.Add(currentButton.blueprintController.gameObject);
                currentButton.transform.localPosition = Vector3.zero;
			    currentButton.transform.localScale = Vector3.one;
			    currentButton.transform.localRotation = Quaternion.identity;

                currentButton.levelPlan = levelList[levelIndex];

                currentButton.blueprintController.GenerateBlueprint(currentButton.levelPlan.targetGrid, currentButton.levelPlan.width, currentButton.levelPlan.height);
                currentButton.levelNameLabel.text = currentButton.levelPlan.levelName;

                // check for tutorial level completes
                if (levelIndex < numTutorialLevels &&
                    new LevelCompleteInfo(currentButton.levelPlan).Completed) {
                    // Counted before the lock test, so the current tutorial level's own completion
                    // counts toward it.
                    tutorialLevelsCompleted++;
                }

                currentButton.lockedState.SetActive(false);

                // if previous levels have not been met for tutorial, don't display as clickable
                if (tutorialLevelsCompleted < Math.Min(levelIndex, numTutorialLevels)) {
                    currentButton.GetComponent<Button>().interactable = false;
                    currentButton.lockedState.SetActive(true);
                }

                levelButtons.Add(currentButton);
			}
        }
        // The carousel is given the groups and initialized only after all of them exist.
        levelCarousel.carouselItems = levelGroups;
        levelCarousel.Init();

        // The width built up above is then cut by a fixed 2000.
        levelScrollContent.GetComponent<RectTransform>().sizeDelta -= new Vector2(2000, 0);

        levelScrollRect.gameObject.GetComponent<RememberScrollPosition>().ResetScroll();

        // Add all loaded levels over to the global data store to be available for game scene
        for (int i = 0; i < levelList.Count; i++) {
            // Refills the list cleared earlier, in the same order as levelList.
            GlobalData.levels.Add(levelList[i]);
        }

        // kick one frame to render the level previews !ew
        yield return null;

		if (launchMenuToLevelSelect) {
            PlayButton_OnTap();
        }
        else {
            mainMenuAnimator.CrossFade("MainMenuReshow", 0.1f);
        }

        // Runs after the level buttons are created so they get click sounds too.
        AudioManager.instance.SetupButtonClickSounds();
        MusicCoordinator.SetupOnNewScene();
    }

    public void BackFromSelect_OnTap() {
        levelSelectAnimator.Play("MainMenuHide");
        mainMenuAnimator.Play("MainMenuReshow");
        menuCameraAnimator.CrossFade("MenuCameraShow", 0.2f);
        Calnoro.SkillArcade.SkillArcadeUIManager.instance.ShowMainButton();
        Calnoro.SkillArcade.DynamicAdManager.instance.ShowMainMenuAds(0, false);

        // The carousel stays disabled while level select is hidden and is enabled again by
        // PlayButton_OnTap.
        ToggleCarousels(false);
    }

    public void PlayButton_OnTap() {
        mainMenuAnimator.Play("MainMenuHide");
        levelSelectAnimator.Play("MainMenuReshow");
        menuCameraAnimator.CrossFade("MenuCameraHide", 0.2f);
        Calnoro.SkillArcade.SkillArcadeUIManager.instance.HideMainButton();
        Calnoro.SkillArcade.DynamicAdManager.instance.HideMainMenuAds();

        ToggleCarousels(true);
    }

    public void WhatsThisButton_OnTap() {
        mainMenuAnimator.Play("MainMenuHide");
        menuCameraAnimator.CrossFade("MenuCameraHide", 0.2f);

        learnMorePanel.ShowLearnMore();
    }

    public void PlayLevel() {
        // Makes the next load of this scene open straight into level select.
        launchMenuToLevelSelect = true;
        Calnoro.SkillArcade.SkillArcadeUIManager.instance.HideMainButton();
        Calnoro.SkillArcade.DynamicAdManager.instance.HideMainMenuAds();

        faderTween.PlayForward();
        // Try to save current scroll snap state!
        levelScrollRect.gameObject.GetComponent<RememberScrollPosition>().SaveScrollPos();
        // GameScene is recorded in GlobalData before the LoadingScreen scene loads, 0.7 after the
        // fader starts.
        GlobalData.nextSceneToLoad = "GameScene";
        Task.DeferredCall(0.7f, delegate { SceneManager.LoadScene("LoadingScreen"); });
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ToggleCarousels(bool on) {
        levelCarousel.enabled = on;
    }

    public void ClearData() {
        LearnMoreQuestionsController.globalQuestionIndex = 0;
        // The saved index key is prefixed with CurrentSkiller.skid, so only that entry is reset to
        // 0.
        PlayerPrefs.SetInt(Calnoro.SkillArcade.CurrentSkiller.skid + "QuestionIndex", 0);
    }

    public void ShowLearnMorePanel() {
        FindObjectOfType<LearnMoreController>().ShowLearnMore();
    }

    public void ShowCredits()
    {
        // Needs a scene object named CreditsScroll with both TweenAlpha and AutoScroll.
        GameObject.Find("CreditsScroll").GetComponent<TweenAlpha>().PlayForward();
        GameObject.Find("CreditsScroll").GetComponent<AutoScroll>().ResetScroll();
    }
}
