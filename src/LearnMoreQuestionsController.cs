/*
 * Drives a question-and-answer dialogue. ShowQuestion takes the question at a saved per-player
 * index, animates the speech bubble and shows one button per answer. Any answer tap adds to the
 * player's questionsAnswered total and re-runs badge granting. Half a second later it shows the
 * question's response with the learn-more and nevermind choices. Saved values use keys prefixed
 * with the id from CurrentSkiller.GetSkid.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Calnoro.SkillArcade;

public class LearnMoreQuestionsController : MonoBehaviour {
	public Text talkBubbleLabel;
	public TweenScale talkBubbleTween;
	public TweenPosition JanTween;
	public Text[] answerButtonLabels;
	public Text learnMoreButtonLabel;
	public Text NevermindButtonLabel;
	public TweenAlpha answersPanel;
	public TweenAlpha responsesPanel;
	public TweenAlpha continuePanel;
	public LearnMoreController learnMorePanel;
	public List<QuestionData> questions = new List<QuestionData>();

	private QuestionData currentQuestion;
	public static int globalQuestionIndex = 0;

	private void Start () {
		// The reset is overwritten at once by the saved index, which defaults to 0 for a new
		// player.
		globalQuestionIndex = 0;

		// read in int
		globalQuestionIndex = PlayerPrefs.GetInt (CurrentSkiller.GetSkid () + "QuestionIndex", 0);
	}

	public QuestionData GetQuestion (string id) {
		return questions.Find (x => x.id == id);
	}

	public void ShowQuestion () {
		// Get the question
		currentQuestion = questions [globalQuestionIndex];

		// Increment the question counter
		globalQuestionIndex++;
		// Wraps to 1 rather than 0, so with four questions the order is 0, 1, 2, 3, 1, 2, 3 and
		// question 0 is never repeated.
		if (globalQuestionIndex >= questions.Count) {
			globalQuestionIndex = 1;
		}

		// Save the question index
		PlayerPrefs.SetInt(CurrentSkiller.GetSkid () + "QuestionIndex", globalQuestionIndex);

		talkBubbleLabel.text = currentQuestion.question;
		JanTween.PlayForward ();
		talkBubbleTween.PlayForward ();

		// set ALL answers to invisible first
		for (int i = 0; i < answerButtonLabels.Length; i++) {
			// Each label's grandparent is the button shown or hidden. Extra buttons stay hidden,
			// and answers beyond the button count are not shown.
			answerButtonLabels [i].transform.parent.parent.gameObject.SetActive (false);
			if (i < currentQuestion.answers.Length) {
				answerButtonLabels [i].transform.parent.parent.gameObject.SetActive (true);
				answerButtonLabels [i].text = currentQuestion.answers [i];
			}
		}
		answersPanel.PlayForward ();
	}

	void Update () {
		// Debugging
		if (Input.GetKey (KeyCode.BackQuote)) {
			PlayerPrefs.SetInt (CurrentSkiller.skid + "QuestionIndex", 0);
			globalQuestionIndex = 0;
		}
	}

	public void AnswerButton_OnTap () {
		// Read the current score
		int questionsAnswered = PlayerPrefs.GetInt (CurrentSkiller.GetSkid () + "questionsAnswered");

		// Increment the score
		questionsAnswered++;

		// Save the score
		PlayerPrefs.SetInt (CurrentSkiller.GetSkid () + "questionsAnswered", questionsAnswered);
		Debug.Log (questionsAnswered);

		// Check to see if they are ready for any badges
		BadgeGranter.GrantBadges ();

		answersPanel.PlayReverse ();
		talkBubbleTween.PlayReverse ();
		learnMoreButtonLabel.text = currentQuestion.learnMoreText;
		NevermindButtonLabel.text = currentQuestion.nevermindText;
		StartCoroutine (answerRoutine ());
	}

	/// <summary>
	/// The delay lets the reversing tweens play before the response replaces the bubble text.
	/// </summary>
	private System.Collections.IEnumerator answerRoutine () {
		yield return new WaitForSeconds (0.5f);
		talkBubbleLabel.text = currentQuestion.response;
		talkBubbleTween.PlayForward ();
		responsesPanel.PlayForward ();
	}

	public void LearnMoreButton_OnTap () {
		learnMorePanel.ShowLearnMore();
		// Null or empty targets, and any string without an exact case-sensitive match, open only
		// the panel.
		if (string.IsNullOrEmpty (currentQuestion.learnMoreTarget)) {
		} else if (currentQuestion.learnMoreTarget == "trades") {
			learnMorePanel.ShowTradesWindow ();
		} else if (currentQuestion.learnMoreTarget == "masons") {
			learnMorePanel.ShowMasonWindow ();
		} else if (currentQuestion.learnMoreTarget == "carpenters") {
			learnMorePanel.ShowCarpenterWindow ();
		} else if (currentQuestion.learnMoreTarget == "operators") {
			learnMorePanel.ShowOperatorWindow ();
		} else if (currentQuestion.learnMoreTarget == "laborers") {
			learnMorePanel.ShowLaborerWindow ();
		} else if (currentQuestion.learnMoreTarget == "naomi") {
			learnMorePanel.ShowNaomiWindow ();
		} else if (currentQuestion.learnMoreTarget == "ironworker") {
			learnMorePanel.ShowIronworkerWindow ();
		}
	}

	/// <summary>
	/// Hides the bubble, speaker and responses and shows the continue panel.
	/// </summary>
	public void NevermindButton_OnTap () {
		talkBubbleTween.PlayReverse ();
		JanTween.PlayReverse ();
		responsesPanel.PlayReverse ();
		continuePanel.PlayForward ();
	}

}

/// <summary>
/// Serializable so questions can be edited as a list in the inspector.
/// </summary>
[System.Serializable]
public class QuestionData {
	public string id;
	[TextArea]
	public string question;
	[TextArea]
	public string response;
	public string[] answers;
	public string learnMoreText;
	public string nevermindText;
	public string learnMoreTarget;
}
