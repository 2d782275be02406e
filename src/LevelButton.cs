/*
 * Menu button for one level plan. It marks itself cleared from saved data and, when tapped,
 * records the level as selected in GlobalData and asks the main menu to start play.
 * LevelCompleteInfo keeps the set of completed level names as one PlayerPrefs string joined by a
 * delimiter and rewrites the whole string on each change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour {

    public string                   levelTag;
	public TargetStateDataObject    levelPlan;
    public BlueprintController      blueprintController;

    bool                            locked;
    public GameObject lockedState;
    public GameObject unlockedState;

    public GameObject[]             textObjects;

    public GameObject clearedToggle;
    
    public Text                     levelNameLabel;
    public Button button;

    void Awake () {
        button = GetComponent<Button>();
    }

	// Use this for initialization
	void Start () {
        bool complete = new LevelCompleteInfo(levelPlan).Completed;
        clearedToggle.SetActive( complete );
	}

    public void ToggleTexts (bool on) {
        for (int i = 0; i < textObjects.Length; i++) {
            textObjects[i].SetActive( on );
        }

        button = GetComponent<Button>();
        // Only ever disables the Button component; turning texts back on leaves it as it is.
        if (button.interactable && !on) {
            button.enabled = false;
        }
    }

	public void Button_OnTap () {
		GlobalData.levelSelectedFromMenu = levelPlan;
        // Matches by asset name; FindIndex returns -1 when the plan is not in GlobalData.levels.
        GlobalData.currentLevelIndex = GlobalData.levels.FindIndex( x => x.name == levelPlan.name );
        Debug.Log(GlobalData.currentLevelIndex);
		MainMenuController.instance.PlayLevel();
	}
}

public class LevelCompleteInfo {

	private static string				infoKey = "LevelsCompleted";
	private static string 				levelDelimiter = "%#%";
	private string						levelName;

	public LevelCompleteInfo (TargetStateDataObject _level) {
		levelName = _level.name;
	}

	public LevelCompleteInfo (string name) {
		levelName = name;
	}

	public bool Completed {
		get {
			HashSet<string> levels = getLevelsCompleted();
			return levels.Contains( levelName );
		}
		// The assigned value is not read: any assignment adds the level and saves.
		set {
			HashSet<string> levels = getLevelsCompleted();
			levels.Add( levelName );
			setLevelsCompleted( levels );
		}
	}

	public static int CompleteCount {
		get {
			HashSet<string> levels = getLevelsCompleted();
			return levels.Count;
		}
	}

	private static HashSet<string> getLevelsCompleted () {
		string levelString = PlayerPrefs.GetString( infoKey );
		// A missing key yields an empty string and so an empty set; RemoveEmptyEntries drops
		// blanks.
		HashSet<string> levels = new HashSet<string>( levelString.Split( new string[] {levelDelimiter}, System.StringSplitOptions.RemoveEmptyEntries ) );
		return levels;
	}

	private static void setLevelsCompleted (HashSet<string> levels) {
		// Nothing is written for an empty set, so the existing saved data stays.
		if (levels.Count == 0) {
			return;
		}

		HashSet<string>.Enumerator enumerator = levels.GetEnumerator();
		enumerator.MoveNext();
		// Names are joined with the delimiter in enumeration order; for example, A and B become
		// A%#%B. A later name containing the delimiter throws before anything is saved.
		string output = string.Empty + enumerator.Current;
		while (enumerator.MoveNext()) {
			if (enumerator.Current.Contains(levelDelimiter)) {
				throw new System.ArgumentException("Level name contains delimiter " + levelDelimiter);
			}
			output = output + levelDelimiter + enumerator.Current;
		}

		PlayerPrefs.SetString( infoKey, output );
	}
}
