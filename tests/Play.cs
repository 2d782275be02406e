using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Calnoro.Net;
using Calnoro.SkillArcade;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The engine's state is global: one run at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// One run of the game in the host, from LoadingScreen, with a prefs file of its own. The game's
/// statics are put back as a new process has them.
/// </summary>
public sealed class Play : IDisposable {
	public readonly GameHost host;
	public readonly List<string> log = new List<string> ();
	public readonly string prefs;

	public Play (string prefsFile = null) {
		prefs = prefsFile ?? Path.GetTempFileName ();
		if (prefsFile == null) File.Delete (prefs);
		GlobalData.levelSelectedFromMenu = null;
		GlobalData.levels = null;
		GlobalData.currentLevelIndex = 0;
		GlobalData.janStrings = null;
		GlobalData.nextSceneToLoad = null;
		GlobalData.sawLocationWindowAlready = false;
		MainMenuController.launchMenuToLevelSelect = false;
		BlockField.interactiveActive = false;
		LearnMoreQuestionsController.globalQuestionIndex = 0;
		GameController.cameraActive = false;
		WebComms.signedIn = false;
		CurrentSkiller.skid = "";
		EventManagerBase.calls.Clear ();
		LocationService.instance.started = false;
		AudioSource.played.Clear ();
		Screen.width = 1080;
		Screen.height = 1920;
		Screen.dpi = 320;
		Debug.output = log.Add;
		// A second run in one test starts a new engine: what the first one threw fails the test here.
		Assert.Empty (Engine.errors);
		host = new GameHost (prefs);
	}

	/// <summary>Fails the test when a script threw during the run, as Unity's console would show it.</summary>
	public void Dispose () {
		Debug.output = Console.WriteLine;
		File.Delete (prefs);
		Exception[] errors = Engine.errors.ToArray ();
		Engine.errors.Clear ();
		Assert.Empty (errors);
	}

	/// <summary>Starts at LoadingScreen and waits for the main menu.</summary>
	public Play Start () {
		host.Start ();
		host.Wait (1.5f);
		return this;
	}

	/// <summary>A signed-in player, as the SDK would report one.</summary>
	public void SignIn () {
		WebComms.signedIn = true;
		CurrentSkiller.skid = "player7";
	}

	public static T Get<T> () where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T> (); }
	public static T[] All<T> () where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T> (); }
	public static GameObject Find (string name) { return All<Transform> ().Select (t => t.gameObject).Last (g => g.name == name); }

	/// <summary>Marks levels cleared as a saved game holds them.</summary>
	public static void Cleared (params string[] names) { PlayerPrefs.SetString ("LevelsCompleted", string.Join ("%#%", names)); }

	/// <summary>From the menu: level select, page to the level, tap it and wait for the game scene.</summary>
	public Play Level (int index) {
		host.Tap ("Play");
		for (int i = 0; i < index / 4; i++) host.Tap (">");
		host.Wait (0.5f);
		host.Tap (MenuLevels ()[index].levelName);
		host.Wait (2.5f);
		Assert.Equal ("GameScene", Engine.activeScene);
		return this;
	}

	static List<TargetStateDataObject> MenuLevels () { return Get<MainMenuController> ().levelList; }

	/// <summary>Turns the tray piece clockwise, then drags it so that its root lands at (x, y).</summary>
	public void Place (string piece, float x, float y, int turns = 0) {
		for (int i = 0; i < turns; i++) host.Tap (piece);
		host.Drag (piece, x, y - Find (piece).GetComponent<Collider> ().bounds.size.y);
	}

	/// <summary>Cell (i, j) of the field's grid: its drawn object's material name.</summary>
	public static string Cell (int i, int j) { return Get<BlockField> ().dropAreaVisualizationObjects[i, j].GetComponent<Renderer> ().sharedMaterial.name; }

	/// <summary>A private serialized field, as the inspector reads and sets it.</summary>
	public static object Field (object o, string name) { return o.GetType ().GetField (name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue (o); }
	public static void SetField (object o, string name, object value) { o.GetType ().GetField (name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue (o, value); }

	public static PointerEventData Pointer (Vector3 world) {
		return new PointerEventData (EventSystem.current) { position = Camera.main.WorldToScreenPoint (world) };
	}
}
