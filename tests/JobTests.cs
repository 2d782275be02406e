/*
 * Plays each job of the game end to end through a Play fixture, declared with using so it is
 * disposed when the method ends. A test usually calls Start, then Level with a zero-based index,
 * and drives the host by tapping buttons by label or object name, waiting simulated seconds,
 * swiping in screen pixels, pressing keys or calling handlers directly. It then asserts on the
 * active scene, component fields, PlayerPrefs and the text host.Look returns. Progress is seeded
 * with Play.Cleared before Start, and a Play built from p.prefs after host.Quit sees what the
 * first run saved. Several checks read or write statics such as Time.timeScale,
 * GameController.cameraActive, Input.touchList and EventManagerBase.calls.
 */
using System.Collections;
using System.Linq;
using Calnoro.Net;
using Calnoro.SkillArcade;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>One short test a job (shared/jobs.md), each played through the host's scenes.</summary>
public class JobTests {
	[Fact]
	public void J01_LoadingScreenGoesToTheMenuAfterASecond_OrAtOnceToTheSceneAsked () {
		using Play p = new Play ();
		p.host.Start ();
		// The two waits bracket the one-second hold: at 0.8 seconds the loading screen is still
		// up, at 1.2 the menu has loaded.
		p.host.Wait (0.8f);
		Assert.Equal ("LoadingScreen", Engine.activeScene);
		p.host.Wait (0.4f);
		Assert.Equal ("MainMenu", Engine.activeScene);
		p.Level (0);
		// Restart from a level also passes through LoadingScreen, but reaches GameScene after one
		// frame instead of a second's hold.
		p.host.Tap ("Restart");
		Assert.Equal ("LoadingScreen", Engine.activeScene);
		p.host.Frame ();
		Assert.Equal ("GameScene", Engine.activeScene);
	}

	[Fact]
	public void J02_LevelPickerShowsGroupsOfFour_WithBlueprintsClearedMarksAndTutorialLocks () {
		using Play p = new Play ();
		// Seeded before Start, so this progress is in place when the menu first builds its picker.
		Play.Cleared ("Level01");
		p.Start ();
		LevelButton[] buttons = Play.Get<MainMenuController> ().levelButtons.ToArray ();
		Assert.Equal (14, buttons.Length);
		// Fourteen levels in groups of four leave two for the last group; true counts buttons on
		// inactive objects too.
		Assert.Equal (new[] { 4, 4, 4, 2 }, Play.All<LevelGroup> ().Select (g => g.GetComponentsInChildren<LevelButton> (true).Length));
		Assert.Equal ("The Post", buttons[0].levelNameLabel.text);
		Assert.Equal (5, buttons[1].blueprintController.blueprintParent.childCount);
		Assert.True (buttons[0].clearedToggle.activeSelf);
		Assert.False (buttons[1].clearedToggle.activeSelf);
		Assert.True (buttons[1].GetComponent<Button> ().interactable);
		Assert.False (buttons[2].GetComponent<Button> ().interactable);
		Assert.True (buttons[2].lockedState.activeSelf);
	}

	[Fact]
	public void J03_MenuButtonsNavigate_AndRollTheCredits_AndClearQuestionProgress () {
		using Play p = new Play ();
		p.Start ();
		MainMenuController menu = Play.Get<MainMenuController> ();
		p.host.Tap ("Play");
		// Animators are checked by state name: Play reshows level select and hides the main menu,
		// Back reverses that and turns the carousel off.
		Assert.Equal ("MainMenuReshow", menu.levelSelectAnimator.state);
		Assert.Equal ("MainMenuHide", menu.mainMenuAnimator.state);
		p.host.Tap ("Back");
		Assert.Equal ("MainMenuReshow", menu.mainMenuAnimator.state);
		Assert.False (menu.levelCarousel.enabled);
		p.host.Tap ("What's this?");
		Assert.Equal ("LearnMoreMenuReshow", menu.learnMorePanel.animator.state);
		Assert.Equal ("MainMenuHide", menu.mainMenuAnimator.state);
		p.host.Tap ("Close");
		Assert.Equal ("MainMenuReshow", menu.mainMenuAnimator.state);
		Assert.Equal ("MenuCameraShow", menu.menuCameraAnimator.state);
		p.host.Tap ("Credits");
		p.host.Wait (1f);
		GameObject credits = Play.Find ("CreditsScroll");
		Assert.Equal (1f, credits.GetComponent<CanvasGroup> ().alpha);
		// One second into the credits the scroll has left the top, 1, and not yet reached the
		// bottom, 0.
		float scrolled = credits.GetComponent<ScrollRect> ().verticalNormalizedPosition;
		Assert.InRange (scrolled, 0.01f, 0.99f);
		// Set in both PlayerPrefs and the static, so the check shows Clear Data resets the saved
		// and the in-memory value.
		PlayerPrefs.SetInt ("QuestionIndex", 3);
		LearnMoreQuestionsController.globalQuestionIndex = 3;
		p.host.Tap ("Clear Data");
		Assert.Equal (0, PlayerPrefs.GetInt ("QuestionIndex", -1));
		Assert.Equal (0, LearnMoreQuestionsController.globalQuestionIndex);
	}

	[Fact]
	public void J04_CarouselPagesBySwipeArrowsAndPips_ShowingBlueprintsOfThePageAndItsNeighbours () {
		using Play p = new Play ();
		p.Start ();
		p.host.Tap ("Play");
		Carousel carousel = Play.Get<Carousel> ();
		Assert.Equal (4, carousel.pagePips.Count);
		// On for the active page and its neighbours: page 0 gives true, true, false, false and
		// page 2 gives false, true, true, true.
		bool[] Shown () { return carousel.levelGroups.Select (g => g.blueprintObjects[0].activeSelf).ToArray (); }
		Assert.Equal (new[] { true, true, false, false }, Shown ());
		// A 600-pixel swipe to the left turns one page forward.
		p.host.Swipe (new Vector2 (800, 900), new Vector2 (200, 900));
		Assert.Equal (1, carousel.activePage);
		p.host.Tap (">");
		Assert.Equal (2, carousel.activePage);
		Assert.Equal (new[] { false, true, true, true }, Shown ());
		// Invoked directly, the first pip jumps two pages back to 0 in one step.
		carousel.pagePips[0].GetComponent<Button> ().onClick.Invoke ();
		Assert.Equal (0, carousel.activePage);
		Assert.Equal (new[] { true, true, false, false }, Shown ());
		p.host.Wait (1f);
		Assert.True (carousel.pagePips[0].transform.GetChild (0).gameObject.activeSelf);
		Assert.False (carousel.pagePips[2].transform.GetChild (0).gameObject.activeSelf);
		// A short drag springs back to the page.
		p.host.Swipe (new Vector2 (600, 900), new Vector2 (560, 900));
		p.host.Wait (1f);
		Assert.Equal (0, carousel.activePage);
		// Precision 1 makes xUnit round both values to one decimal place, so the first item must
		// sit within about 0.05 of x 0.
		Assert.Equal (0f, carousel.carouselItems[0].anchoredPosition.x, 1);
	}

	[Fact]
	public void J05_ChoosingALevelFadesSavesTheScrollAndLoadsThatLevel () {
		using Play p = new Play ();
		p.Start ();
		p.host.Tap ("Play");
		// Set by hand and given a frame before the tap, so the 0.5 saved under LevelScrollPos
		// comes from this value.
		Play.Get<MainMenuController> ().levelScrollRect.horizontalNormalizedPosition = 0.5f;
		p.host.Frame ();
		p.host.Tap ("The Post");
		Assert.True (Play.Get<MainMenuController> ().faderTween.enabled);
		Assert.Equal (0.5f, PlayerPrefs.GetFloat ("LevelScrollPos", -1f));
		Assert.True (MainMenuController.launchMenuToLevelSelect);
		// The fader and the static flag are set at the tap itself; the level scene has loaded a
		// second later.
		p.host.Wait (1f);
		Assert.Equal ("GameScene", Engine.activeScene);
		Assert.Equal ("Level01", GlobalData.levelSelectedFromMenu.name);
		Assert.Equal ("The Post", Play.Get<BlockField> ().levelNameDisplay.text);
	}

	[Fact]
	public void J06_StartingALevelBuildsTheGridTargetBlueprintAndTutorialHints () {
		using Play p = new Play ();
		p.Start ().Level (0);
		BlockField field = Play.Get<BlockField> ();
		Assert.Equal (20, field.dropAreaVisualizationObjects.Length);
		// One character per grid cell: before any piece moves, target cells read '+' and others
		// '.'; J07 adds '*' for cells lit under a dragged piece.
		Assert.Equal ("+", Play.Cell (1, 0));
		Assert.Equal (".", Play.Cell (0, 0));
		Assert.Equal (".", Play.Cell (1, 1));
		Assert.Equal (5, field.blueprintController.planSquares.Cast<GameObject> ().Count (s => s.name.StartsWith ("PlanSquareFilled")));
		Assert.Contains ("HintText: Drag a piece from the tray onto the blueprint cells.", p.host.Look ());
		// A blueprint drawn again keeps no old squares; a second controller leaves the first in charge.
		field.blueprintController.GenerateBlueprint (field.targetState, field.width, field.height);
		p.host.Frame ();
		Assert.Equal (20, field.blueprintController.blueprintParent.childCount);
		GameController game = GameController.instance;
		// A second GameController on a new object leaves instance pointing at the first.
		new GameObject ("SecondController").AddComponent<GameController> ();
		Assert.Same (game, GameController.instance);
	}

	[Fact]
	public void J07_DraggingAPieceLightsItsCellsAndSnapsItIn_LeavingACopyInTheTray () {
		using Play p = new Play ();
		p.Start ().Level (0);
		GameObject piece = Play.Find ("I");
		DragDropItem drag = piece.GetComponent<DragDropItem> ();
		// The handlers are called directly with a pointer at world point (0, -3); begin and one
		// drag at that point are enough to light cells.
		drag.OnBeginDrag (Play.Pointer (new Vector3 (0, -3)));
		drag.OnDrag (Play.Pointer (new Vector3 (0, -3)));
		Assert.Equal ("*", Play.Cell (2, 0));
		Assert.Equal ("*", Play.Cell (2, 4));
		Assert.Equal ("+", Play.Cell (1, 0));
		drag.OnEndDrag (Play.Pointer (new Vector3 (0, -3)));
		p.host.Wait (0.2f);
		Assert.Equal (new Vector3 (0, 2, 0), piece.transform.position);
		Assert.Contains (piece.GetComponent<BlockGroup> (), Play.Get<BlockField> ().activeBlockGroups);
		Assert.NotSame (piece, Play.Find ("I"));
		Assert.Equal (new Vector3 (-3, -4, 0), Play.Find ("I").transform.position);
	}

	[Fact]
	public void J08_TappingATrayPieceTurnsItClockwise_AndItsMirrorTheOtherWay () {
		using Play p = new Play ();
		p.Start ().Level (0);
		p.host.Tap ("L");
		// Angles read back in 0..360, so a clockwise quarter turn reads 270 and the mirror's
		// opposite turn 90; precision 1 absorbs rounding.
		Assert.Equal (270f, Play.Find ("L").transform.eulerAngles.z, 1);
		Assert.Equal (90f, Play.Find ("L").GetComponent<DragDropItem> ().mirrorVersion.transform.localEulerAngles.z, 1);
		Assert.Contains ("rotate (volume 1, pitch 1)", p.host.Look ());
	}

	[Fact]
	public void J09_FlipButtonAndBlueprintCornerSwapTheTrayToTheMirroredPiecesAndBack () {
		using Play p = new Play ();
		p.Start ().Level (0);
		BlockFlipper flipper = Play.Get<BlockFlipper> ();
		// FlipButton swaps the tray to the mirrored set and the blueprint corner swaps it back;
		// only each set's first piece is checked.
		p.host.Tap ("FlipButton");
		Assert.False (flipper.normalBlocks[0].activeSelf);
		Assert.True (flipper.mirroredBlocks[0].activeSelf);
		p.host.Tap ("BlueprintCorner");
		Assert.True (flipper.normalBlocks[0].activeSelf);
		Assert.False (flipper.mirroredBlocks[0].activeSelf);
	}

	[Fact]
	public void J10_PlacedPiecesFallUntilTheyRestOnTheFloor () {
		using Play p = new Play ();
		p.Start ().Level (0);
		p.Place ("P", 0, 3);
		BlockGroup group = Play.Get<BlockField> ().activeBlockGroups[0];
		// Right after placing, the lowest cell is at row 1; half a second later the piece has
		// dropped to row 0 at position (0, 1, 0) and cell (2, 0) is placed.
		Assert.Equal (1, group.ChildGridPositions ().Min (c => c.y));
		p.host.Wait (0.5f);
		Assert.Equal (0, group.ChildGridPositions ().Min (c => c.y));
		Assert.Equal (new Vector3 (0, 1, 0), group.transform.position);
		Assert.True (Play.Get<BlockField> ().fieldGrid[2, 0].placed);
	}

	[Fact]
	public void J11_TappingAPlacedPieceSelectsIt_AgainRemovesIt_ElsewhereUnselects () {
		using Play p = new Play ();
		p.Start ().Level (0);
		p.Place ("P", 0, 1);
		p.host.Wait (0.3f);
		BlockGroup group = Play.Get<BlockField> ().activeBlockGroups[0];
		// A tap at (0, 0) selects and whitens the piece, one at (4, 4) clears the selection, then
		// two more select it and remove it.
		p.host.TapAt (0, 0);
		Assert.True (group.isSelected);
		Assert.Equal (Color.white, group.builtVisuals[0].GetComponent<Renderer> ().material.color);
		p.host.TapAt (4, 4);
		Assert.False (group.isSelected);
		p.host.TapAt (0, 0);
		p.host.TapAt (0, 0);
		// Relies on the bool conversion, which treats a destroyed object as false.
		Assert.False (group);
		Assert.Empty (Play.Get<BlockField> ().activeBlockGroups);
		Assert.Null (Play.Get<BlockField> ().fieldGrid[2, 0].transform);
	}

	[Fact]
	public void J12_DemolishRemovesEveryPlacedPieceOneAfterAnother () {
		using Play p = new Play ();
		p.Start ().Level (0);
		p.Place ("I", -2, 2);
		p.Place ("P", 0, 1);
		p.host.Wait (0.3f);
		Assert.Equal (2, Play.Get<BlockField> ().activeBlockGroups.Count);
		// The Button is looked up from DemolishButton upward, so it may sit on that object or a
		// parent.
		Play.Find ("DemolishButton").GetComponentInParent<Button> ().onClick.Invoke ();
		// Pieces go one at a time: one is still active right after the click and none 0.1 seconds
		// later.
		Assert.Single (Play.Get<BlockField> ().activeBlockGroups);
		p.host.Wait (0.1f);
		Assert.Empty (Play.Get<BlockField> ().activeBlockGroups);
		// Every BlockGroup still found has a parent, so none is left loose at the root.
		Assert.DoesNotContain (Play.All<BlockGroup> (), g => g.transform.parent == null);
		Assert.Contains ("demolish", p.host.Look ());
	}

	[Fact]
	public void J13_CompletingTheShapeSavesTheLevelShowsTheTipAndSendsTheEvent_KeyWFinishesAtOnce () {
		using Play p = new Play ();
		p.Start ().Level (0);
		// Signed in here, so completion goes out as a data event; J17 plays without signing in.
		p.SignIn ();
		p.Place ("I", -1, 2);
		p.host.Wait (1.5f);
		Assert.False (BlockField.interactiveActive);
		Assert.True (new LevelCompleteInfo ("Level01").Completed);
		Assert.Equal (5, GameObject.FindGameObjectsWithTag ("FinishedBlock").Length);
		Assert.Empty (Play.Get<BlockField> ().activeBlockGroups);
		Assert.Contains ("GuideTip: A post carries weight straight down to the footing.", p.host.Look ());
		Assert.Contains ("SendDataEvent levelCompleted completed=true levelName=\"The Post\"", EventManagerBase.calls);

		using Play q = new Play ();
		q.Start ().Level (0);
		q.host.Key (KeyCode.W);
		Assert.True (new LevelCompleteInfo ("Level01").Completed);
		Assert.DoesNotContain (EventManagerBase.calls, c => c.StartsWith ("SendDataEvent"));
	}

	[Fact]
	public void J14_OKAfterALevelGoesToTheNextLevel () {
		using Play p = new Play ();
		p.Start ().Level (0);
		p.host.Key (KeyCode.W);
		p.host.Wait (1.5f);
		p.host.Tap ("OK");
		p.host.Wait (1.5f);
		Assert.Equal ("GameScene", Engine.activeScene);
		Assert.Equal (1, GlobalData.currentLevelIndex);
		Assert.Equal ("The Beam", Play.Get<BlockField> ().levelNameDisplay.text);
	}

	[Fact]
	public void J15_TheGuideAsksAfterTheFourthLevel_AnswersRespondsAndOpensTheMatchingWindow () {
		using Play p = new Play ();
		// Three levels cleared and index 3 chosen, so this is the fourth level, after which the
		// guide asks.
		Play.Cleared ("Level01", "Level02", "Level03");
		p.Start ().Level (3);
		p.Place ("P", -1, 1);
		p.host.Wait (2f);
		string screen = p.host.Look ();
		Assert.Contains ("BubbleText: Hi, I'm your site guide!", screen);
		Assert.Contains ("AnswerLabel: Sounds fun!", screen);
		Assert.True (Play.Find ("Answer3").activeSelf);
		Assert.Equal (1, PlayerPrefs.GetInt ("QuestionIndex"));
		p.host.Tap ("Sounds fun!");
		p.host.Wait (1.5f);
		Assert.Equal (1, PlayerPrefs.GetInt ("questionsAnswered"));
		Assert.Contains ("BubbleText: The construction trades turn drawings", p.host.Look ());
		p.host.Tap ("Tell me about the trades");
		p.host.Wait (1f);
		Assert.Equal ("LearnMoreMenuReshow", Play.Get<GameController> ().learnMorePanel.animator.state);
		Assert.True (Play.Get<GameController> ().learnMorePanel.tradesWindow.inCenter);
		p.host.Tap ("Never mind");
		p.host.Wait (1f);
		// Never mind leaves the continue panel fully shown a second later; the back-quote key then
		// resets the saved question index.
		Assert.Equal (1f, Play.Get<LearnMoreQuestionsController> ().continuePanel.GetComponent<CanvasGroup> ().alpha);
		p.host.Key (KeyCode.BackQuote);
		Assert.Equal (0, PlayerPrefs.GetInt ("QuestionIndex", -1));
	}

	[Fact]
	public void J16_LearnMoreWindowsSlideInAndOut_AndAVisitedLinkIsSaved () {
		using Play p = new Play ();
		p.Start ();
		p.host.Tap ("What's this?");
		// Opening learn more starts the location service and hides the arcade main button; Close
		// at the end shows it again.
		Assert.True (LocationService.instance.started);
		Assert.False (SkillArcadeUIManager.instance.mainButtonShown);
		p.host.Tap ("Carpenters");
		p.host.Wait (0.5f);
		Transform window = Play.Find ("CarpenterWindow").transform;
		// The window slides to the centre within half a second and back out to x 2000 after its
		// close tap.
		Assert.Equal (Vector3.zero, window.localPosition);
		Assert.Contains ("CarpenterText: Carpenters frame walls", p.host.Look ());
		p.host.Tap ("Visit Carpenter link");
		Assert.Equal (1, PlayerPrefs.GetInt ("ExploredLinkCarpenter"));
		p.host.Tap ("CloseCarpenterWindow");
		p.host.Wait (0.5f);
		Assert.Equal (new Vector3 (2000, 0, 0), window.localPosition);
		p.host.Tap ("Close");
		Assert.Equal ("LearnMoreMenuHide", Play.Get<LearnMoreController> ().animator.state);
		Assert.True (SkillArcadeUIManager.instance.mainButtonShown);
	}

	[Fact]
	public void J17_BronzeBadgeWhenTheFourteenthLevelIsCleared_WithTheOfflineNoticeWhenLoggedOut () {
		using Play p = new Play ();
		// Range(1, 13) gives 1 to 13, formatted Level01 to Level13, so Level(13) is the
		// fourteenth.
		Play.Cleared (Enumerable.Range (1, 13).Select (i => "Level" + i.ToString ("00")).ToArray ());
		p.Start ().Level (13);
		// The mirrored P is placed while the flip is on; the flip is turned off again for the
		// other three pieces.
		p.host.Tap ("FlipButton");
		p.Place ("PMirror", -2, 1, turns: 3);
		p.host.Tap ("FlipButton");
		p.Place ("L", 1, 0, turns: 3);
		p.Place ("P", 1, 2, turns: 1);
		p.Place ("P", -1, 3);
		p.host.Wait (1f);
		Assert.Equal (14, LevelCompleteInfo.CompleteCount);
		// Exactly one call and no data event, the player not being signed in; the offline notice
		// goes to the log instead.
		Assert.Equal (new[] { "GiveBronzeBadge" }, EventManagerBase.calls);
		Assert.Contains ("notice: offline bronze badge", p.log);
	}

	[Fact]
	public void J18_PauseStopsTimeAndResumeRestartsIt_HomeGoesBackToTheMenu () {
		using Play p = new Play ();
		p.Start ().Level (0);
		p.host.Tap ("Pause");
		Assert.Equal (0f, Time.timeScale);
		p.host.Wait (0.5f);
		Assert.Contains ("PausedLabel: Paused", p.host.Look ());
		p.host.Tap ("Resume");
		Assert.Equal (1f, Time.timeScale);
		p.host.Wait (0.5f);
		p.host.Tap ("Pause");
		p.host.Wait (0.5f);
		// Tapping Pause again while paused resumes just as Resume does, back to timeScale 1.
		p.host.Tap ("Pause");
		Assert.Equal (1f, Time.timeScale);
		p.host.Wait (0.5f);
		p.host.Tap ("Home");
		p.host.Wait (1.5f);
		Assert.Equal ("MainMenu", Engine.activeScene);
		Assert.Equal ("MainMenuReshow", Play.Get<MainMenuController> ().levelSelectAnimator.state);
	}

	[Fact]
	public void J19_ButtonsClick_TheSoundButtonMutesAndTheMuteIsRemembered () {
		using Play p = new Play ();
		p.Start ();
		p.host.Tap ("Play");
		Assert.Contains ("sound: click (volume 1, pitch 1)", p.host.Look ());
		// Two pitched sounds at once: the clicks after them are at pitch 1 again.
		AudioManager.instance.PlaySFXClip (AudioManager.instance.rotateSound, 1.5f);
		AudioManager.instance.PlaySFXClip (AudioManager.instance.rotateSound, 0.8f);
		p.host.Wait (0.5f);
		p.host.Tap ("Sound");
		Assert.True (AudioManager.instance.muteSFX);
		Assert.Equal ("SoundOn", Play.Find ("SFXButtonImage").GetComponent<Image> ().sprite.name);
		p.host.Tap ("Back");
		Assert.Contains ("sound: click (volume 1, pitch 1, muted)", p.host.Look ());
		// Quit comes before the second Play, so p.prefs already holds the mute when again starts.
		p.host.Quit ();

		using Play again = new Play (p.prefs);
		again.Start ();
		Assert.True (AudioManager.instance.muteSFX);
	}

	[Fact]
	public void J20_MusicPlaysItsPlaylistOn_AndTheMusicButtonStepsThroughPlaylistsThenMutes () {
		using Play p = new Play ();
		p.Start ();
		Assert.Contains ("sound: Site Morning", p.host.Look ());
		p.host.Wait (91f);
		Assert.Contains ("sound: Blueprint Blues", p.host.Look ());
		// Each Music tap steps on: a random song of two, then Sunset Crane, then mute.
		p.host.Tap ("Music");
		Assert.Matches ("sound: (Hard Hats|Steel Beams)", p.host.Look ());
		p.host.Tap ("Music");
		Assert.Contains ("sound: Sunset Crane", p.host.Look ());
		p.host.Tap ("Music");
		Assert.True (MusicCoordinator.IsMuted ());
		Assert.Equal ("MusicOn", Play.Find ("MusicButtonImage").GetComponent<Image> ().sprite.name);
		p.host.Quit ();

		using Play again = new Play (p.prefs);
		again.Start ();
		Assert.True (MusicCoordinator.IsMuted ());
		again.Level (0);
		Assert.True (MusicCoordinator.IsMuted ());
		again.host.Tap ("Home");
		again.host.Wait (1.5f);
		again.host.Look ();
		again.host.Tap ("Music");
		Assert.False (MusicCoordinator.IsMuted ());
		Assert.Matches ("sound: (Site Morning|Blueprint Blues)", again.host.Look ());
		Assert.Equal ("MusicOff", Play.Find ("MusicButtonImage").GetComponent<Image> ().sprite.name);
		again.host.Quit ();

		// Songs that fade out; the menu playlist does not loop, and the others stay out of the random pick.
		using Play m = new Play ();
		m.Start ();
		// Private playlist fields are rewritten by reflection: no list loops, every list but Menu
		// leaves the random pick, and every song fades out.
		foreach (object list in (IList)Play.Field (MusicCoordinator.instance, "playlists")) {
			Play.SetField (list, "loop", false);
			Play.SetField (list, "keyExclusive", (string)Play.Field (list, "key") != "Menu");
			foreach (object song in (IList)Play.Field (list, "songs")) Play.SetField (song, "fadeOut", true);
		}
		m.host.Wait (90f);
		Assert.Contains ("sound: Blueprint Blues", m.host.Look ());
		// While paused, 100 simulated seconds print no sound, and Play resumes the same song.
		MusicCoordinator.Pause ();
		Assert.False (MusicCoordinator.IsPlaying);
		m.host.Wait (100f);
		Assert.DoesNotContain ("sound:", m.host.Look ());
		MusicCoordinator.Play ();
		Assert.Contains ("sound: Blueprint Blues", m.host.Look ());
		// 89.2 seconds into the resumed song its fade has taken the AudioSource volume to 0.
		m.host.Wait (89.2f);
		Assert.Equal (0f, MusicCoordinator.instance.GetComponent<AudioSource> ().volume);
		// After Stop nothing plays, and Play starts over at the menu's first song.
		MusicCoordinator.Stop ();
		m.host.Wait (100f);
		Assert.DoesNotContain ("sound:", m.host.Look ());
		MusicCoordinator.Play ();
		m.host.Wait (1f);
		Assert.Contains ("sound: Site Morning", m.host.Look ());
	}

	[Fact]
	public void J21_ScreenFittingFollowsTheAspectRatioAndDpi () {
		using Play p = new Play ();
		p.Start ();
		Camera cam = Camera.main;
		float fov = cam.fieldOfView;
		p.host.SetScreen (1080, 2340, 480);
		Assert.True (cam.fieldOfView > fov);
		p.Level (0);
		// At 480 dpi the drag threshold is 75 pixels; once dpi reads 0 and the level restarts it
		// is 25.
		Assert.Equal (75, EventSystem.current.pixelDragThreshold);
		// Menu runs a context-menu item on the named object: the safe area moves its bottom anchor
		// and shrinks the tray, and resetting returns the anchor to zero.
		p.host.Menu ("SafeArea", "Adjust Safe Area");
		RectTransform safe = (RectTransform)Play.Find ("SafeArea").transform;
		Assert.Equal (0.0379f, safe.anchorMin.y);
		Assert.True (Play.Find ("TrayScaler").transform.localScale.x < 1f);
		p.host.Menu ("SafeArea", "Reset Safe Area");
		Assert.Equal (Vector2.zero, safe.anchorMin);
		p.host.SetScreen (1080, 2340, 0);
		p.host.Tap ("Restart");
		p.host.Wait (0.1f);
		Assert.Equal (25, EventSystem.current.pixelDragThreshold);
	}

	[Fact]
	public void J22_ButtonsAreOffWhileTheirPanelTweensOrIsHidden_AndPieceLabelsStayUpright () {
		using Play p = new Play ();
		p.Start ().Level (0);
		Button resume = Play.Find ("ResumeButton").GetComponentInParent<Button> ();
		// The resume button is off while its panel is hidden and during the pause tween, and on
		// half a second after.
		Assert.False (resume.IsInteractable ());
		p.host.Tap ("Pause");
		Assert.False (resume.interactable);
		p.host.Wait (0.5f);
		Assert.True (resume.IsInteractable ());
		p.host.Tap ("L");
		Assert.Equal (0f, Play.Find ("L").GetComponentInChildren<KeepRotation> ().transform.eulerAngles.z, 1);
	}

	[Fact]
	public void J23_EditorToolsGenerateACubeBlankAndTheTargetField () {
		using Play p = new Play ();
		p.Start ().Level (0);
		p.host.Menu ("CubeGenerator", "Generate New Cube");
		// The generator makes 54 Cube components and 27 children under Target, and container child
		// 13 holds index 13.
		Assert.Equal (54, Play.All<Cube> ().Length);
		Assert.Equal (27, Play.Find ("Target").transform.childCount);
		Transform container = Play.Find ("Container").transform;
		Assert.StartsWith ("Cube3Face", container.GetChild (0).name);
		Assert.Equal (13, container.GetChild (13).GetComponent<Cube> ().myIndex);
		p.host.Menu ("TargetFieldGenerator", "Create Full Field");
		Assert.Equal (4, Play.Find ("FieldVisObject").transform.childCount);
		// Wider than the last build: the gizmos still draw, and the field is built again at the new width.
		TargetFieldGenerator target = Play.Get<TargetFieldGenerator> ();
		// Widened past the last build, OnDrawGizmos is sent before the rebuild, which then gives 6
		// children.
		target.width = 6;
		Engine.Send (target, "OnDrawGizmos");
		p.host.Menu ("TargetFieldGenerator", "Create Full Field");
		Assert.Equal (6, Play.Find ("FieldVisObject").transform.childCount);
		p.host.Frame ();
		Cube cube = container.GetChild (13).GetComponent<Cube> ();
		Assert.False (cube.selectRen.enabled);
		p.host.Menu ("Cube(Clone)", "Select");
		Assert.True (cube.selectRen.enabled);
		p.host.Menu ("Cube(Clone)", "Remove");
		Assert.True (cube.isRemoved);
		Assert.False (cube.blockRen.enabled);
	}

	[Fact]
	public void J24_ADragPastTheThresholdFlagsTheOrbitCamera_OnlyWhileTheCameraIsActive () {
		using Play p = new Play ();
		p.Start ().Level (0);
		DragDetector detector = Play.Get<DragDetector> ();
		OrbitCamera orbit = Play.Get<OrbitCamera> ();
		// A drag still held: the touch has moved and the end has not come yet.
		Input.touchList.Add (new Touch { deltaPosition = new Vector2 (800, 0), phase = TouchPhase.Moved });
		detector.OnBeginDrag (null);
		detector.OnDrag (null);
		// With the camera off the drag leaves the orbit camera alone; once cameraActive is set the
		// same drag flags it and turns cutting off.
		Assert.False (orbit.dragging);
		GameController.cameraActive = true;
		detector.OnBeginDrag (null);
		detector.OnDrag (null);
		Assert.True (orbit.dragging);
		Assert.False (detector.canCut);
		// Up and to the right: the two directions add up.
		detector.OnEndDrag (null);
		Input.touchList[0] = new Touch { deltaPosition = new Vector2 (400, 400), phase = TouchPhase.Moved };
		detector.OnBeginDrag (null);
		detector.OnDrag (null);
		Assert.True (orbit.dragging);
		Input.touchList.Clear ();
		// A real host swipe passes the threshold, yet dragging reads false once the swipe is over.
		p.host.Swipe (new Vector2 (100, 1000), new Vector2 (900, 1000));
		Assert.True (detector.dragAmount >= detector.dragThreshold);
		Assert.False (orbit.dragging);
	}

	[Fact]
	public void J25_KeyCClearsAllSavedProgress () {
		using Play p = new Play ();
		Play.Cleared ("Level01");
		p.Start ().Level (0);
		p.host.Key (KeyCode.C);
		Assert.Equal (0, LevelCompleteInfo.CompleteCount);
	}
}
