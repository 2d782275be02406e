/*
 * Each test starts a fresh Play run, which resets the game's statics and gives it an empty prefs
 * file, drives the game through the host's taps, drags, keys and waits, then asserts on scene
 * objects, PlayerPrefs or the recorded event calls. Disposing the run fails the test if any script
 * threw. Prefs that a saved game would hold are written before Start, and Level pages the carousel
 * once per four levels before tapping, so Level (13) pages three times.
 */
using System;
using System.Linq;
using Calnoro.Net;
using Calnoro.SkillArcade;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests {
	/// <summary>
	/// Read again on each use, because every new Play run builds a new field.
	/// </summary>
	static BlockField Field { get { return Play.Get<BlockField> (); } }

	[Fact]
	public void Completion_CountsATargetCoveredWhileFalling_AndASettledBlockOutsideTheTargetBreaksIt () {
		using (Play p = new Play ()) {
			Play.Cleared ("Level01");
			p.Start ().Level (1);
			// One clockwise turn first; the piece is still falling when checked, so cell (0, 0) is
			// not yet placed but already counts.
			p.Place ("I", -1, 1, turns: 1);
			Assert.False (Field.fieldGrid[0, 0].placed);
			Assert.True (Field.CheckCompletion ());
		}
		using (Play p = new Play ()) {
			p.Start ().Level (0);
			p.Place ("P", 0, 1);
			p.Place ("I", -1, 2);
			p.host.Wait (0.5f);
			Assert.False (Field.CheckCompletion ());
			Assert.True (BlockField.interactiveActive);
			BlockGroup outside = Field.activeBlockGroups.First (g => g.name == "P");
			outside.DestroyGroup ();
			p.host.Wait (0.5f);
			// Once P is gone the level ends, and Level01 is saved as completed.
			Assert.False (BlockField.interactiveActive);
			Assert.True (new LevelCompleteInfo ("Level01").Completed);
		}
	}

	[Fact]
	public void ALevelWhoseCellCountIsNotAMultipleOfFiveIsRefusedBeforeTheFieldIsBuilt () {
		using Play p = new Play ();
		p.Start ().Level (0);
		// Four cells in a 2 by 2 grid, not a multiple of five.
		TargetStateDataObject bad = ScriptableObject.CreateInstance<TargetStateDataObject> ();
		bad.width = 2;
		bad.height = 2;
		bad.targetGrid = new[] { true, true, true, false };
		GlobalData.levelSelectedFromMenu = bad;
		Assert.Throws<InvalidOperationException> (() => Field.StartLevel (0));
		// After the throw the field still has level 0's width and name, so the refusal comes
		// before anything is rebuilt.
		Assert.Equal (4, Field.width);
		Assert.Equal ("The Post", Field.levelNameDisplay.text);
	}

	[Fact]
	public void ADropOnATakenCellOrOffTheGridRemovesThePiece () {
		using Play p = new Play ();
		p.Start ().Level (0);
		p.Place ("P", 0, 1);
		p.host.Wait (0.3f);
		// L is dropped onto cells that P already holds, so it must be removed rather than left in
		// the scene without a parent.
		p.Place ("L", 0, 2);
		p.host.Wait (0.1f);
		Assert.Single (Field.activeBlockGroups);
		Assert.DoesNotContain (Play.All<DragDropItem> (), d => d.name == "L" && d.transform.parent == null);
		// I is held over free cells, which light up, then taken off the grid and dropped.
		DragDropItem piece = Play.Find ("I").GetComponent<DragDropItem> ();
		// Subtracting the collider height aims the root at the point, as Play.Place does.
		float lift = piece.GetComponent<Collider> ().bounds.size.y;
		piece.OnBeginDrag (null);
		piece.OnDrag (Play.Pointer (new Vector3 (-1, 2 - lift)));
		Assert.Equal ("*", Play.Cell (1, 0));
		// x = 4 lies off the grid, so the drop that follows lands nowhere.
		piece.OnDrag (Play.Pointer (new Vector3 (4, 2 - lift)));
		piece.OnEndDrag (null);
		p.host.Wait (0.1f);
		Assert.Single (Field.activeBlockGroups);
		Assert.DoesNotContain (Play.All<DragDropItem> (), d => d.name == "I" && d.transform.parent == null);
		Assert.Equal ("+", Play.Cell (1, 0));
		Assert.Equal (".", Play.Cell (1, 2));
	}

	[Fact]
	public void GravityStopsAPieceOnAnotherPiece () {
		using Play p = new Play ();
		Play.Cleared ("Level01", "Level02", "Level03", "Level04");
		p.Start ().Level (8);
		p.Place ("I", -1, 2, turns: 1);
		p.host.Wait (0.5f);
		p.Place ("I", -1, 2);
		p.host.Wait (0.5f);
		BlockGroup[] groups = Field.activeBlockGroups.ToArray ();
		Assert.Equal (new[] { 0, 1 }, groups.Select (g => g.ChildGridPositions ().Min (c => c.y)));
		Assert.True (Field.fieldGrid[0, 1].placed);
	}

	[Fact]
	public void LevelCompleteInfo_KeepsNames_RefusesTheDelimiterInALaterName_AndFalseStillMarks () {
		using Play p = new Play ();
		new LevelCompleteInfo ("Alpha").Completed = true;
		new LevelCompleteInfo ("Beta").Completed = false;
		// Setting false still records the name, so Beta counts as completed.
		Assert.True (new LevelCompleteInfo ("Beta").Completed);
		Assert.Equal (2, LevelCompleteInfo.CompleteCount);
		Assert.Equal ("Alpha%#%Beta", PlayerPrefs.GetString ("LevelsCompleted"));
		// A later name that contains the delimiter is refused, and the count stays at 2.
		Assert.Throws<ArgumentException> (() => new LevelCompleteInfo ("Ga%#%mma").Completed = true);
		Assert.Equal (2, LevelCompleteInfo.CompleteCount);
	}

	[Fact]
	public void Badges_BronzeOnlyAtExactlyFourteen_SilverAndGoldOnlyWhenLoggedIn () {
		using Play p = new Play ();
		// Fifteen cleared levels, one more than bronze needs exactly.
		Play.Cleared (Enumerable.Range (1, 15).Select (i => "L" + i).ToArray ());
		PlayerPrefs.SetInt ("questionsAnswered", 13);
		foreach (string link in new[] { "Carpenter", "Mason", "Laborer", "Operator", "Ironworker", "Trades" }) PlayerPrefs.SetInt ("ExploredLink" + link, 1);
		BadgeGranter.GrantBadges ();
		// Not signed in, so no badge is granted and no event is sent.
		Assert.Empty (EventManagerBase.calls);

		p.SignIn ();
		BadgeGranter.GrantBadges ();
		// Once signed in, only the keys prefixed with the player's id count.
		Assert.Empty (EventManagerBase.calls);
		PlayerPrefs.SetInt ("player7questionsAnswered", 13);
		BadgeGranter.GrantBadges ();
		Assert.Equal (new[] { "GiveSilverBadge", "SendBadgeEvent", "ReadyToShowBadges" }, EventManagerBase.calls);
		EventManagerBase.calls.Clear ();
		foreach (string link in new[] { "Carpenter", "Mason", "Laborer", "Operator", "Ironworker", "Trades" }) PlayerPrefs.SetInt ("player7ExploredLink" + link, 1);
		// Exactly fourteen cleared levels, so bronze joins silver and gold.
		Play.Cleared (Enumerable.Range (1, 14).Select (i => "L" + i).ToArray ());
		BadgeGranter.GrantBadges ();
		Assert.Equal (new[] { "GiveBronzeBadge", "GiveSilverBadge", "GiveGoldBadge", "SendBadgeEvent", "ReadyToShowBadges" }, EventManagerBase.calls);
		Assert.DoesNotContain ("notice: offline bronze badge", p.log);
	}

	[Fact]
	public void TheQuestionsWrapToTheSecondQuestion () {
		using Play p = new Play ();
		Play.Cleared ("Level01", "Level02", "Level03");
		// A saved index of 4 wraps to the second question, and the index 1 is stored.
		PlayerPrefs.SetInt ("QuestionIndex", 4);
		p.Start ().Level (3);
		p.Place ("P", -1, 1);
		p.host.Wait (2f);
		Assert.Contains ("BubbleText: Who runs the cranes and excavators on a site?", p.host.Look ());
		Assert.Equal (1, PlayerPrefs.GetInt ("QuestionIndex"));
		// The second question's third answer button is hidden.
		Assert.False (Play.Get<LearnMoreQuestionsController> ().answerButtonLabels[2].transform.parent.parent.gameObject.activeSelf);
	}

	[Fact]
	public void CarouselStaysWithinItsPages () {
		using Play p = new Play ();
		p.Start ();
		p.host.Tap ("Play");
		Carousel carousel = Play.Get<Carousel> ();
		p.host.Tap ("<");
		// Tapping back on the first page keeps it at 0.
		Assert.Equal (0, carousel.activePage);
		p.host.Swipe (new Vector2 (800, 100), new Vector2 (100, 100));
		Assert.Equal (0, carousel.activePage);
		// Five taps forward stop at the last page, 3.
		for (int i = 0; i < 5; i++) p.host.Tap (">");
		Assert.Equal (3, carousel.activePage);
		p.host.Swipe (new Vector2 (800, 900), new Vector2 (200, 900));
		// A frame passes so the swipe is handled before the page is read.
		p.host.Frame ();
		Assert.Equal (3, carousel.activePage);
	}

	[Fact]
	public void OKAfterTheLastLevelGoesBackToLevelSelect () {
		using Play p = new Play ();
		Play.Cleared ("Level01", "Level02", "Level03", "Level04");
		p.Start ().Level (13);
		// The W key, then OK on the last level, returns to level select rather than to another
		// level.
		p.host.Key (KeyCode.W);
		p.host.Wait (1f);
		p.host.Tap ("OK");
		p.host.Wait (1.5f);
		Assert.Equal ("MainMenu", Engine.activeScene);
		Assert.Equal ("MainMenuReshow", Play.Get<MainMenuController> ().levelSelectAnimator.state);
	}

	[Fact]
	public void PauseAndResumeAreIgnoredWhileThePausePanelTweens () {
		using Play p = new Play ();
		p.Start ().Level (0);
		GameController game = Play.Get<GameController> ();
		game.Pause ();
		// Each call here comes while the pause panel is still tweening, so timeScale stays 0 and
		// Home does not leave the scene.
		game.Unpause ();
		game.TogglePause ();
		game.HomeButton_OnTap ();
		Assert.Equal (0f, Time.timeScale);
		p.host.Wait (0.5f);
		Assert.Equal ("GameScene", Engine.activeScene);
		// After the tween has finished, the toggle resumes the game.
		game.TogglePause ();
		Assert.Equal (1f, Time.timeScale);
	}
}
