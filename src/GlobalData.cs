/*
 * Holds static state that survives scene loads: the level list and current selection, the scene to
 * open next, a once-only flag for location services, and a list of tip strings. Init fills the tip
 * list and creates the level list only if it is missing. GetJanString calls Init lazily, then
 * returns the selected level's own tip.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GlobalData {

    public static TargetStateDataObject levelSelectedFromMenu;
    public static List<TargetStateDataObject> levels;
    /// <summary>
    /// Index into levels. GameController advances it, and LevelButton sets it by a name lookup.
    /// </summary>
    public static int currentLevelIndex;

    //    ========
    // Jan Stuff
    //    ========
    public static List<string> janStrings;
    /// <summary>
    /// Reset to 0 on each Init.
    /// </summary>
    public static int          janStringsIndex;

    // ========
    // Initializing things here
    // ========
    public static bool sawLocationWindowAlready = false;
    /// <summary>
    /// Set just before the LoadingScreen scene is loaded, naming the scene to reach.
    /// </summary>
    public static string nextSceneToLoad;

	public static void Init () {
        janStrings = new List<string>();

		janStrings.Add("You can always check the controls in the pause menu.");
		janStrings.Add("learn|Skilled positions in commerical construction, like carpentry, are referred to as trades.");
		janStrings.Add("Feeling stuck? Try skipping ahead to another level.");
		janStrings.Add("Translating info from 2D plans is an essential skill that the trades use all the time.");
		janStrings.Add("Tradespeople on a commercial construction site don't work on roads or industrial sites."); // 5
		janStrings.Add("The trades work together throughout an entire project. It's a team job & communication is key.");
		janStrings.Add("learn|There can be over 20 different trades involved in commercial building projects.");
		janStrings.Add("You can flip materials by tapping the corner of the blueprints.");
		janStrings.Add("Sign up for the Calnoro Skill Arcade to claim badges & find more opportunities. It's free!");
		janStrings.Add("You don't need to know someone to join a trade. Hardworking individuals are always welcome."); // 10
		janStrings.Add("Most people learn a trade by entering an apprenticeship & training under a journeyman.");
		janStrings.Add("Apprentices usually train for 3 - 5 years & earn wages with benefits the entire time.");
		janStrings.Add("The vast majority of apprenticeship training is hands-on work. These aren't desk jobs.");
		janStrings.Add("A fully trained apprentice becomes a journeyman & is qualified in their chosen trade.");
		janStrings.Add("learn|It's never too early to start thinking about your future career. Why not consider the trades?"); //15
		janStrings.Add("Interested in an apprenticeship? Don't be afraid to just pick up a phone & call a local union.");
		janStrings.Add("Treat the apprenticeship application process like a job interview and you'll nail it.");
		janStrings.Add("Local unions often run open houses. You never know what opportunities might be right down the road.");
		janStrings.Add("learn|Starting as a Laborer is a proven way to gain experience & discover the trade that's right for you.");

        // Passed through the Shuffle extension after filling. Entries starting with learn| keep
        // that prefix.
        janStrings.Shuffle();
        janStringsIndex = 0;

        // An existing level list is kept, so calling Init again does not lose loaded levels.
        if (levels == null) {
            levels = new List<TargetStateDataObject>();
        }
	}

    public static string GetJanString () {
        if (janStrings == null) {
            Init();
        }

        // Requires levelSelectedFromMenu to be set; a null selection throws here. Returns empty
        // when the level has no tip.
        if (!string.IsNullOrEmpty( levelSelectedFromMenu.levelTip )) {
            return levelSelectedFromMenu.levelTip;
        }

        return string.Empty;
	}
}
