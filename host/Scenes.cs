// The scenes LoadingScreen, MainMenu and GameScene built in code, holding what the editor's scene files
// would: every object and reference the scripts read, and every button wired to the handler its name says.
// Also the prefab Resources "Prefabs/MusicBox" and the level and question assets from src/Data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

public static class Scenes {
	static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true };

	public static void Register () {
		Engine.sceneBuilders["LoadingScreen"] = LoadingScreen;
		Engine.sceneBuilders["MainMenu"] = MainMenu;
		Engine.sceneBuilders["GameScene"] = GameScene;
		Engine.resources["Prefabs/MusicBox"] = MusicBox (true);
	}

	static string DataFile (string name) { return Path.Combine (AppContext.BaseDirectory, "Data", name); }

	public static List<TargetStateDataObject> Levels () {
		return JsonSerializer.Deserialize<List<TargetStateDataObject>> (File.ReadAllText (DataFile ("levels.json")), json);
	}

	public static List<QuestionData> Questions () {
		return JsonSerializer.Deserialize<List<QuestionData>> (File.ReadAllText (DataFile ("questions.json")), json);
	}

	// ---------- shared parts ----------
	static Camera MainCamera (float y, float size) {
		GameObject go = Obj ("Main Camera", null, 0, y);
		go.tag = "MainCamera";
		go.transform.position = new Vector3 (0, y, -10);
		Camera cam = Add<Camera> (go);
		cam.orthographicSize = size;
		AdjustFOVToAspectRatio fov = Add<AdjustFOVToAspectRatio> (go);
		fov.fovRange = new Vector2 (50f, 70f);
		fov.fovRangeCurve = new AnimationCurve (new Keyframe (0f, 70f), new Keyframe (1f, 50f));
		return cam;
	}

	static Transform Canvas () {
		GameObject canvas = UI ("Canvas", null);
		Add<Canvas> (canvas);
		Add<CanvasHelper> (canvas);
		Add<EventSystem> (Obj ("EventSystem")).gameObject.AddComponent<AdjustDragThreshold> ();
		GameObject safe = UI ("SafeArea", canvas.transform);
		Add<UnitySafeAreaTest> (safe).refCanvas = canvas.GetComponent<Canvas> ();
		return safe.transform;
	}

	static TweenAlpha Fader (Transform parent) {
		TweenAlpha fader = Panel ("Fader", parent, 1f, 0.5f);
		fader.from = 0f;
		fader.to = 1f;
		return fader;
	}

	static void SoundButtons (Transform parent) {
		Button sfx = Button ("SFXButton", parent, "Sound", null);
		sfx.onClick.AddListener (Add<MuteSFXButton> (sfx.gameObject).Button_OnTap);
		Add<Image> (UI ("SFXButtonImage", sfx.transform));
		Button music = Button ("MusicButton", parent, "Music", null);
		music.onClick.AddListener (Add<MuteMusicButton> (music.gameObject).Button_OnTap);
		Add<Image> (UI ("MusicButtonImage", music.transform));
	}

	/// <summary>The learn-more panel: the trades windows slide in from the left and out to the right.</summary>
	static LearnMoreController LearnMorePanel (Transform parent, bool controlSSAButtons, UnityAction closed = null) {
		GameObject go = UI ("LearnMorePanel", parent);
		LearnMoreController panel = Add<LearnMoreController> (go);
		panel.animator = Add<Animator> (go);
		panel.controlSSAButtons = controlSSAButtons;
		Label ("LearnMoreTitle", go.transform, "Careers in the construction trades");
		Button close = Button ("CloseLearnMoreButton", go.transform, "Close", panel.HideLearnMorePanel);
		if (closed != null) close.onClick.AddListener (closed);
		panel.bgFadeTween = Panel ("WindowBackground", go.transform, 0f);
		(string window, string button, string title, string link)[] windows = {
			("Carpenter", "Carpenters", "Carpenters frame walls and build the forms for concrete.", "Carpenter"),
			("Mason", "Masons", "Masons lay brick, block and stone.", "Mason"),
			("Operator", "Operators", "Operators run cranes, loaders and excavators.", "Operator"),
			("Trades", "The trades", "Over twenty trades work together on a commercial build.", "Trades"),
			("Laborer", "Laborers", "Laborers keep the site running and learn every trade's work.", "Laborer"),
			("Ironworker", "Ironworkers", "Ironworkers raise the steel frame and place rebar.", "Ironworker"),
			("Naomi", "Meet Naomi", "Naomi started as a laborer and now runs a crew.", null),
		};
		foreach ((string window, string button, string title, string link) in windows) {
			GameObject w = UI (window + "Window", go.transform);
			w.transform.localPosition = new Vector3 (-2000, 0, 0);
			TweenPosition tween = Add<TweenPosition> (w);
			tween.from = new Vector3 (-2000, 0, 0);
			tween.to = Vector3.zero;
			tween.enabled = false;
			SlidingPanelTween sliding = Add<SlidingPanelTween> (w);
			sliding.controlSSAButtons = controlSSAButtons;
			Set (panel, char.ToLower (window[0]) + window.Substring (1) + "Window", sliding);
			Label (window + "Text", w.transform, title);
			if (link != null) Button ("Visit" + window + "Link", w.transform, "Visit " + window + " link", () => panel.ExploredLink (link));
			Button ("Close" + window + "Window", w.transform, "Back", () => { sliding.HidePanel (); panel.bgFadeTween.PlayReverse (); });
			Button (window + "Button", go.transform, button, (UnityEngine.Events.UnityAction)Delegate.CreateDelegate (typeof (UnityEngine.Events.UnityAction), panel, "Show" + window + "Window"));
		}
		return panel;
	}

	static GameObject MusicBox (bool asset) {
		GameObject go = new GameObject ("MusicBox");
		if (asset) Engine.Asset (go);
		Add<AudioSource> (go);
		MusicCoordinator music = Add<MusicCoordinator> (go);
		Type playlist = typeof (MusicCoordinator).GetNestedType ("Playlist", System.Reflection.BindingFlags.NonPublic);
		Type song = typeof (MusicCoordinator).GetNestedType ("Song", System.Reflection.BindingFlags.NonPublic);
		IList playlists = (IList)Activator.CreateInstance (typeof (List<>).MakeGenericType (playlist));
		foreach ((string key, string[] songs) in new[] {
			("Menu", new[] { "Site Morning", "Blueprint Blues" }),
			("Build", new[] { "Hard Hats", "Steel Beams" }),
			("Calm", new[] { "Sunset Crane" }) }) {
			IList list = (IList)Activator.CreateInstance (typeof (List<>).MakeGenericType (song));
			foreach (string s in songs) list.Add (New (song, ("clip", Clip (s, 90f)), ("fadeIn", true), ("fadeInDuration", 1f), ("volume", 0.8f)));
			playlists.Add (New (playlist, ("songs", list), ("key", key), ("loop", true)));
		}
		Set (music, "playlists", playlists);
		Set (music, "startupType", MusicCoordinator.MC_StartType.SPECIFIC);
		Set (music, "specificStartupKey", "Menu");
		music.musicOnIcon = Sprite ("MusicOn");
		music.musicOffIcon = Sprite ("MusicOff");
		return go;
	}

	// ---------- LoadingScreen ----------
	static void LoadingScreen () {
		MainCamera (0, 5);
		Label ("LoadingLabel", Canvas (), "Loading...");
		Add<SceneLoader> (Obj ("SceneLoader"));
	}

	// ---------- MainMenu ----------
	static void MainMenu () {
		Camera cam = MainCamera (0, 5);
		Animator cameraAnimator = Add<Animator> (cam.gameObject);
		Transform ui = Canvas ();

		AudioManager audio = Add<AudioManager> (Obj ("AudioManager"));
		SetupAudio (audio);
		MusicBox (false);

		GameObject controllerObject = Obj ("MainMenuController");
		MainMenuController menu = Add<MainMenuController> (controllerObject);
		menu.menuCameraAnimator = cameraAnimator;
		menu.levelList = Levels ();
		menu.numTutorialLevels = 4;

		GameObject main = UI ("MainMenuPanel", ui);
		menu.mainMenuAnimator = Add<Animator> (main);
		Label ("Title", main.transform, "Build the Blueprint");
		Add<AdjustScaleWithAspectRatio> (UI ("Logo", main.transform));
		Button ("PlayButton", main.transform, "Play", menu.PlayButton_OnTap);
		Button ("WhatsThisButton", main.transform, "What's this?", menu.WhatsThisButton_OnTap);
		Button ("CreditsButton", main.transform, "Credits", menu.ShowCredits);
		Button ("ClearDataButton", main.transform, "Clear Data", menu.ClearData);
		SoundButtons (main.transform);

		GameObject select = UI ("LevelSelectPanel", ui);
		menu.levelSelectAnimator = Add<Animator> (select);
		Button ("BackButton", select.transform, "Back", menu.BackFromSelect_OnTap);
		GameObject scroll = UI ("LevelScroll", select.transform);
		menu.levelScrollRect = Add<ScrollRect> (scroll);
		Add<RememberScrollPosition> (scroll);
		menu.levelScrollContent = UI ("Content", UI ("Viewport", scroll.transform).transform).transform;

		Carousel carousel = Add<Carousel> (UI ("Carousel", select.transform));
		carousel.carouselArea = scroll;
		carousel.lerpTime = 0.3f;
		carousel.swipeAreaOnYAxis = new Vector2 (0.2f, 0.8f);
		carousel.centerScale = Vector3.one;
		carousel.unselectedScale = new Vector3 (0.8f, 0.8f, 1f);
		carousel.pagesPerPip = 1;
		carousel.pagePipsLine = UI ("PagePips", select.transform).transform;
		carousel.pagePipsLineBG = carousel.pagePipsLine;
		carousel.pagePipBGPrefab = carousel.pagePipPrefab = PagePipPrefab ();
		menu.levelCarousel = carousel;
		Button ("LeftArrow", select.transform, "<", carousel.LeftButton_OnTap);
		Button ("RightArrow", select.transform, ">", carousel.RightButton_OnTap);
		menu.levelButtonPrefab = LevelButtonPrefab ();
		menu.levelButtonGroupPrefab = LevelGroupPrefab ();

		// Closing it brings the main menu back, as leaving level select does.
		menu.learnMorePanel = LearnMorePanel (ui, true, menu.BackFromSelect_OnTap);

		TweenAlpha credits = Panel ("CreditsScroll", ui, 0f, 0.5f);
		Add<ScrollRect> (credits.gameObject);
		Add<AutoScroll> (credits.gameObject);
		Add<DisableWhileInvisible> (credits.gameObject);
		Label ("CreditsText", credits.transform, "Made by the builders' guild. Music and sound: the site crew.");
		Button ("CloseCreditsButton", credits.transform, "Close credits", credits.PlayReverse);

		menu.faderTween = Fader (ui);
	}

	static void SetupAudio (AudioManager audio) {
		audio.sfxVolume = 1f;
		audio.buttonClickClip = Clip ("click", 0.1f);
		audio.rotateSound = Clip ("rotate", 0.2f);
		audio.mirrorSound = Clip ("mirror", 0.3f);
		audio.buildSound = Clip ("build", 0.3f);
		audio.demolishSound = Clip ("demolish", 0.5f);
		audio.selectSound = Clip ("select", 0.1f);
		audio.deselectSound = Clip ("deselect", 0.1f);
		audio.sfxOnIcon = Sprite ("SoundOn");
		audio.sfxOffIcon = Sprite ("SoundOff");
	}

	static GameObject PagePipPrefab () {
		GameObject pip = Engine.Asset (new GameObject ("PagePip", typeof (RectTransform)));
		Add<Button> (pip);
		Add<PagePip> (pip);
		Label ("Highlight", pip.transform, "*");
		return pip;
	}

	static GameObject LevelGroupPrefab () {
		GameObject group = Engine.Asset (new GameObject ("LevelGroup", typeof (RectTransform)));
		((RectTransform)group.transform).sizeDelta = new Vector2 (800, 1000);
		Add<CanvasGroup> (group);
		// The carousel turns the blueprints on and off by page; the group's own check stays off.
		Add<LevelGroup> (group).enabled = false;
		return group;
	}

	static GameObject LevelButtonPrefab () {
		GameObject go = Engine.Asset (new GameObject ("LevelButton", typeof (RectTransform)));
		Button button = Add<Button> (go);
		LevelButton level = Add<LevelButton> (go);
		button.onClick.AddListener (level.Button_OnTap);
		level.blueprintController = Blueprint (go.transform);
		level.blueprintController.reduceRectangleSeams = true;
		level.levelNameLabel = Label ("LevelName", go.transform, "");
		level.lockedState = Label ("Locked", go.transform, "locked").gameObject;
		level.unlockedState = UI ("Unlocked", go.transform);
		level.clearedToggle = Label ("Cleared", go.transform, "cleared").gameObject;
		level.textObjects = new[] { level.levelNameLabel.gameObject };
		return go;
	}

	static BlueprintController Blueprint (Transform parent) {
		GameObject go = UI ("Blueprint", parent);
		BlueprintController blueprint = Add<BlueprintController> (go);
		blueprint.blueprintParent = (RectTransform)go.transform;
		blueprint.planSquare_Filled = PlanSquare ("PlanSquareFilled");
		blueprint.planSquare_Empty = PlanSquare ("PlanSquareEmpty");
		return blueprint;
	}

	static GameObject PlanSquare (string name) {
		GameObject square = Engine.Asset (new GameObject (name, typeof (RectTransform)));
		Add<Image> (square);
		return square;
	}

	// ---------- GameScene ----------
	static void GameScene () {
		Camera cam = MainCamera (1, 9);
		Add<OrbitCamera> (cam.gameObject);
		Transform ui = Canvas ();
		Add<AdjustScaleWithAspectRatio> (UI ("TrayScaler", ui));

		GameObject fieldObject = Obj ("BlockField");
		BlockField field = Add<BlockField> (fieldObject);
		field.widthSize = 1f;
		field.heightSize = 1f;
		field.dropGridCellPrefab = Engine.Asset (new GameObject ("GridCell"));
		Draw (field.dropGridCellPrefab, ".");
		field.targetCellMaterial = Mat ("+");
		field.highlightedMat = Mat ("*");
		field.normalMat = Mat (".");
		field.fieldVisualizationObject = Obj ("FieldVisualization", fieldObject.transform);
		GameObject brick = Engine.Asset (new GameObject ("FinishedBlock"));
		brick.tag = "FinishedBlock";
		Draw (brick, "=");
		field.finalBlockPrefabs = new[] { brick };

		BlockInteractionController interaction = Add<BlockInteractionController> (Obj ("BlockInteraction"));
		interaction.selectSound = Clip ("select", 0.1f);
		interaction.deselectSound = Clip ("deselect", 0.1f);
		interaction.destroySound = Clip ("destroy", 0.3f);

		BlockFlipper flipper = Tray ();
		GameObject corner = Obj ("BlueprintCorner", null, 4, 9);
		Add<Collider> (corner).size = new Vector3 (2, 2, 1);
		Add<OnTap> (corner).onTap.AddListener (flipper.ToggleFlip);

		GameController game = Add<GameController> (Obj ("GameController"));
		GameObject hud = UI ("HUD", ui);
		field.levelNameDisplay = Label ("LevelName", hud.transform, "");
		field.blueprintController = Blueprint (hud.transform);
		field.blueprintController.showEmpty = true;
		Button ("PauseButton", hud.transform, "Pause", game.TogglePause);
		Button ("HomeButton", hud.transform, "Home", game.HomeButton_OnTap);
		Button ("DemolishButton", hud.transform, "Demolish", field.DemolishLevel);
		Button restart = Button ("RestartButton", hud.transform, "Restart", null);
		LoadScene loader = Add<LoadScene> (restart.gameObject);
		restart.onClick.AddListener (() => loader.Load ("GameScene"));
		Button ("FlipButton", hud.transform, "Flip", flipper.ToggleFlip);
		SoundButtons (hud.transform);
		game.scrappedCountLabel = Label ("ScrappedCount", hud.transform, "");
		Add<DragDetector> (UI ("CameraDragArea", ui)).dragThreshold = 1f;

		game.tuts_Level1 = Hints (ui, "Drag a piece from the tray onto the blueprint cells.", "Pieces fall until they land.");
		game.tuts_Level2 = Hints (ui, "Tap a piece in the tray to turn it.");
		game.tuts_Level3 = Hints (ui, "Tap a placed piece to select it, tap it again to remove it.");
		game.tuts_Level4 = Hints (ui, "Tap Flip or the blueprint corner to mirror the pieces.", "Demolish clears the whole build.");

		game.finalScorePanelTween = Panel ("FinalPanel", ui, 0f, 0.5f);
		Transform final = game.finalScorePanelTween.transform;
		Add<DisableWhileInvisible> (final.gameObject);
		Label ("CompleteLabel", final, "Blueprint complete!");
		field.successPanelLevelNameLabel = Label ("SuccessLevelName", final, "");
		field.plansCompleteLabel = field.successPanelLevelNameLabel.gameObject;
		game.janText = Label ("GuideTip", final, "");
		game.finalScrapLabel = Label ("ScrapLabel", final, "");
		game.finalScrapTween = Add<TweenPosition> (UI ("ScrapTween", final));
		game.perfectStarTween = Add<TweenPosition> (UI ("PerfectStar", final));
		game.finalOkButtonTween = Add<TweenPosition> (UI ("OKButtonSlide", final));
		game.perfectStarFillTween = Add<TweenScale> (UI ("PerfectStarFill", final));
		foreach (UITweener t in new UITweener[] { game.finalScrapTween, game.perfectStarTween, game.finalOkButtonTween, game.perfectStarFillTween }) t.enabled = false;
		game.normalButtonsTween = Panel ("NormalButtons", final, 0f);
		Button ok = Button ("OKButton", game.normalButtonsTween.transform, "OK", game.FinalOKButton_OnTap);
		Add<DisableWhileTweening> (ok.gameObject).tweener = game.finalScorePanelTween;

		game.pausePanelTween = Panel ("PausePanel", ui, 0f);
		Transform pause = game.pausePanelTween.transform;
		Add<DisableWhileInvisible> (pause.gameObject);
		Label ("PausedLabel", pause, "Paused");
		Label ("ControlsLabel", pause, "Drag pieces to build. Tap to turn. Tap a placed piece twice to remove it.");
		Button resume = Button ("ResumeButton", pause, "Resume", game.Unpause);
		Add<DisableWhileTweening> (resume.gameObject).tweener = game.pausePanelTween;
		Button ("MenuButton", pause, "Menu", game.HomeButton_OnTap);

		game.learnMorePanel = LearnMorePanel (ui, false);
		game.questionsController = Guide (ui, game);
		game.fader = Fader (ui);
		game.successSound = Clip ("success", 1f);
		game.destroySound = Clip ("destroy", 0.3f);
		game.selectSound = Clip ("select", 0.1f);
		game.unselectSound = Clip ("deselect", 0.1f);
		game.destroyParticles = Add<ParticleSystem> (Obj ("DestroyParticles"));

		CubeGenerator cubes = Add<CubeGenerator> (Obj ("CubeGenerator"));
		cubes.blankSize = 3;
		cubes.cubePrefab = CubePrefab ("Cube", "c");
		cubes.cube_1face_Prefab = CubePrefab ("Cube1Face", "c");
		cubes.cube_2face_Prefab = CubePrefab ("Cube2Face", "c");
		cubes.cube_3face_Prefab = CubePrefab ("Cube3Face", "c");
		cubes.targetCubePrefab = CubePrefab ("TargetCube", "t");
		TargetFieldGenerator target = Add<TargetFieldGenerator> (Obj ("TargetFieldGenerator", null, 0, -8));
		target.width = 4;
		target.height = 1;
		target.widthSize = 1f;
		target.heightSize = 1f;
		target.dropGridCellPrefab = field.dropGridCellPrefab;
	}

	static List<TweenAlpha> Hints (Transform parent, params string[] texts) {
		List<TweenAlpha> hints = new List<TweenAlpha> ();
		foreach (string text in texts) {
			TweenAlpha hint = Panel ("Hint", parent, 0f);
			Label ("HintText", hint.transform, text);
			hints.Add (hint);
		}
		return hints;
	}

	/// <summary>The guide: talk bubble, answer buttons (label, frame, button), responses and continue.</summary>
	static LearnMoreQuestionsController Guide (Transform parent, GameController game) {
		GameObject go = UI ("Guide", parent);
		LearnMoreQuestionsController guide = Add<LearnMoreQuestionsController> (go);
		guide.questions = Questions ();
		guide.learnMorePanel = game.learnMorePanel;
		guide.JanTween = Add<TweenPosition> (UI ("GuidePortrait", go.transform));
		guide.talkBubbleTween = Add<TweenScale> (UI ("TalkBubble", go.transform));
		guide.talkBubbleTween.from = Vector3.zero;
		guide.talkBubbleLabel = Label ("BubbleText", guide.talkBubbleTween.transform, "");
		guide.answersPanel = Panel ("Answers", go.transform, 0f);
		guide.answerButtonLabels = new Text[3];
		for (int i = 0; i < 3; i++) {
			Button answer = Button ("Answer" + (i + 1), guide.answersPanel.transform, null, guide.AnswerButton_OnTap);
			guide.answerButtonLabels[i] = Label ("AnswerLabel", UI ("Frame", answer.transform).transform, "");
		}
		guide.responsesPanel = Panel ("Responses", go.transform, 0f);
		Button learn = Button ("LearnMoreButton", guide.responsesPanel.transform, null, guide.LearnMoreButton_OnTap);
		guide.learnMoreButtonLabel = Label ("LearnMoreLabel", learn.transform, "");
		Button never = Button ("NevermindButton", guide.responsesPanel.transform, null, guide.NevermindButton_OnTap);
		guide.NevermindButtonLabel = Label ("NevermindLabel", never.transform, "");
		guide.continuePanel = Panel ("ContinuePanel", go.transform, 0f);
		Button ("ContinueButton", guide.continuePanel.transform, "Continue", game.FinalOKButton_OnTap);
		foreach (UITweener t in new UITweener[] { guide.JanTween, guide.talkBubbleTween }) t.enabled = false;
		foreach (TweenAlpha panel in new[] { guide.answersPanel, guide.responsesPanel, guide.continuePanel }) Add<DisableWhileInvisible> (panel.gameObject);
		return guide;
	}

	static GameObject CubePrefab (string name, string character) {
		GameObject go = Engine.Asset (new GameObject (name));
		Cube cube = Add<Cube> (go);
		Add<Collider> (go);
		cube.blockRen = Draw (go, character);
		cube.selectRen = Draw (Obj ("Selection", go.transform), "s");
		return go;
	}

	// ---------- the tray ----------
	static readonly Vector2Int[] I = { new Vector2Int (0, -2), new Vector2Int (0, -1), new Vector2Int (0, 0), new Vector2Int (0, 1), new Vector2Int (0, 2) };
	static readonly Vector2Int[] L = { new Vector2Int (0, -1), new Vector2Int (0, 0), new Vector2Int (0, 1), new Vector2Int (0, 2), new Vector2Int (1, -1) };
	static readonly Vector2Int[] P = { new Vector2Int (0, -1), new Vector2Int (0, 0), new Vector2Int (0, 1), new Vector2Int (1, 0), new Vector2Int (1, 1) };

	static Vector2Int[] Mirror (Vector2Int[] cells) { return cells.Select (c => new Vector2Int (-c.x, c.y)).ToArray (); }

	/// <summary>The pentominoes I, L and P, and the mirrored L and P in a second set that the flipper swaps in.</summary>
	static BlockFlipper Tray () {
		GameObject tray = Obj ("Tray");
		BlockFlipper flipper = Add<BlockFlipper> (tray);
		GameObject normal = Obj ("NormalSet", tray.transform), mirrored = Obj ("MirroredSet", tray.transform);
		flipper.normalBlocks = new List<GameObject> { normal };
		flipper.mirroredBlocks = new List<GameObject> { mirrored };
		Piece ("I", normal.transform, -3, I);
		DragDropItem l = Piece ("L", normal.transform, 0, L), p = Piece ("P", normal.transform, 3, P);
		DragDropItem lm = Piece ("LMirror", mirrored.transform, 0, Mirror (L)), pm = Piece ("PMirror", mirrored.transform, 3, Mirror (P));
		l.mirrorVersion = lm.gameObject;
		lm.mirrorVersion = l.gameObject;
		p.mirrorVersion = pm.gameObject;
		pm.mirrorVersion = p.gameObject;
		return flipper;
	}

	static DragDropItem Piece (string name, Transform parent, float x, Vector2Int[] cells) {
		GameObject root = Obj (name, parent, x, -4);
		int w = cells.Max (c => Math.Abs (c.x)), h = cells.Max (c => Math.Abs (c.y));
		Add<Collider> (root).size = new Vector3 (2 * w + 1, 2 * h + 1, 1);
		Add<Light> (Obj ("Light", root.transform));
		Add<KeepRotation> (Label ("PieceLabel", root.transform, name).gameObject);
		foreach (Vector2Int c in cells) {
			GameObject block = Obj ("Block", root.transform, c.x, c.y);
			Add<Block> (block);
			GameObject built = Obj ("Built", block.transform);
			built.tag = "BuiltVisObject";
			Draw (built, "#");
			Add<Collider> (built);
			GameObject plan = Obj ("Plan", block.transform);
			plan.tag = "BlueprintVisObject";
			Draw (plan, "o");
		}
		DragDropItem drag = Add<DragDropItem> (root);
		drag.leaveCloneBehind = true;
		drag.draggable = true;
		drag.clonedFinalScale = Vector3.one;
		Add<BlockGroup> (root);
		return drag;
	}
}
