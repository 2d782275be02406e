/*
 * Runs one puzzle level on a grid. It picks the target plan, builds the cell positions and their
 * drop-area visuals, and applies gravity to the block groups in activeBlockGroups each frame.
 * AddGroupToGrid, RemoveGroupFromGrid and OnBlocksSettled each re-check the target. Update then
 * finishes the plan: it grants badges, ends the game and places the final block prefabs. Cell data
 * uses [column,row] in the 2D arrays and column-major index j + i*height in the flat target and
 * final-state arrays. StartLevel must run before any grid query, because it sets width, height and
 * every array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Calnoro.Net;
using Calnoro.SkillArcade;
using UnityEngine;
using UnityEngine.UI;

public class BlockField : MonoBehaviour {
	/// <summary>
	/// Per-cell state. CheckCompletion treats a target cell as empty only when it has neither a
	/// transform nor the placed flag.
	/// </summary>
	public class BlockFieldItem {
		public Transform transform;
		public bool placed;
    }

	public int width;
	public int height;
	public float widthSize;
	public float heightSize;
	public BlockFieldItem[,] fieldGrid;
	public Vector3[,] fieldPositions;
	public GameObject[,] dropAreaVisualizationObjects;
	/// <summary>
	/// Flat, column-major: with height 2, cell (2,1) is index 1 + 2*2 = 5.
	/// </summary>
	public bool[] targetState;

	public static float blockFallSpeed = 30f;

	public GameObject dropGridCellPrefab;
	public Material targetCellMaterial;
	public GameObject fieldVisualizationObject;
	public Material highlightedMat;
	public Material normalMat;

	public List<BlockGroup> activeBlockGroups;

	/// <summary>
	/// Set true when a level starts and false once its plan is finished.
	/// </summary>
	public static bool interactiveActive = false;

	public TargetStateDataObject testingPlan;
	public TargetStateDataObject currentTarget;

	/// <summary>
	/// Cached result of the last CheckCompletion call, read by Update.
	/// </summary>
	private bool targetFilled;

	/// <summary>
	/// Armed by UpdateField and cleared as soon as finishing starts, so FinishPlan is not
	/// re-entered on later frames.
	/// </summary>
	private bool checkingCompletion;

	public GameObject plansCompleteLabel;
	public GameObject[] finalBlockPrefabs;

	public BlueprintController blueprintController;
	public Text levelNameDisplay;
	public Text successPanelLevelNameLabel;

	private void Start () {
		StartLevel(0);
		// vSyncCount is zeroed because Unity ignores targetFrameRate while vsync is on.
		Application.targetFrameRate = 45;
		QualitySettings.vSyncCount = 0;
		blueprintController = FindObjectOfType<BlueprintController> ();
	}

	public void StartLevel (int plansIndex) {
		// The testing plan is only used when nothing was chosen from the menu. If both are null,
		// currentTarget is null and the divisibility check throws NullReferenceException.
		if (GlobalData.levelSelectedFromMenu == null && testingPlan != null) {
			currentTarget = testingPlan;
		} else {
			currentTarget = GlobalData.levelSelectedFromMenu;
		}

		// Runs before any UI or grid change, so a rejected plan (e.g. 12 filled cells) leaves the
		// previous field untouched, while 15 passes.
		if ((currentTarget.numBlocksFilled () % 5) != 0) {
			throw new System.InvalidOperationException ("Level block count is not divisible by 5; is unsolvable");
		}

		// attach data to the UI so they know what the current game is
		levelNameDisplay.text = currentTarget.levelName;
		successPanelLevelNameLabel.text = currentTarget.levelName;

		// These must be set before UpdateField, which sizes its arrays from width and height and
		// reads targetState.
		width = currentTarget.width;
		height = currentTarget.height;
		targetState = currentTarget.targetGrid;
		
		UpdateField ();
		// With an all-empty target and no blocks this returns true, so the level finishes on the
		// next Update.
		targetFilled = CheckCompletion ();
		interactiveActive = true;
		ClearHighlightedSpaces ();
		blueprintController.GenerateBlueprint (targetState, width, height);
	}

	[ContextMenu("Update Field")]
	private void UpdateField () {
		// Clearing first uses the old arrays' own dimensions, so a plan of a different size is
		// torn down correctly.
		ClearField ();
		fieldGrid = new BlockFieldItem[width,height];
		fieldPositions = new Vector3[width,height];
		dropAreaVisualizationObjects = new GameObject[width, height];

		// space all the positions and fill the array
		for (int i = 0; i < width; i++) {
			for (int j = 0; j < height; j++) {
				// With width 4 and widthSize 1, columns sit at x = -2, -1, 0, 1, so the field is
				// centred on its origin offset by half a cell. Rows rise from the origin, with row
				// 0 at the bottom.
				float xPos = i * widthSize - width * widthSize / 2f;
				float yPos = j * heightSize;

				fieldGrid[i,j] = new BlockFieldItem ();
				fieldPositions[i,j] = transform.position + new Vector3 (xPos, yPos, 0f);

				dropAreaVisualizationObjects[i,j] = Instantiate<GameObject> (dropGridCellPrefab, fieldPositions[i,j], Quaternion.identity);
				dropAreaVisualizationObjects[i,j].transform.SetParent (fieldVisualizationObject.transform);

				// adjust and color the target positions
				dropAreaVisualizationObjects[i,j].transform.localScale = new Vector3 (1f, 1f, 0.1f);

				// color the target area
				if (j == 0 && targetState[j + i * height]) {
					dropAreaVisualizationObjects[i,j].GetComponent<Renderer> ().material = targetCellMaterial;
				}
			}
		}

		checkingCompletion = true;
    }
	private void ClearField () {
		// delete old field visualization
		if (dropAreaVisualizationObjects != null) {
			for (int i = 0; i < dropAreaVisualizationObjects.GetLength (0); i++) {
				for (int j = 0; j < dropAreaVisualizationObjects.GetLength (1); j++) {
					if (dropAreaVisualizationObjects [i, j] != null) {
						GameObject.Destroy (dropAreaVisualizationObjects [i, j]);
					}
					dropAreaVisualizationObjects [i, j] = null;
				}
			}
		}

		// delete the active blocks
		if (activeBlockGroups.Count > 0) {
			// Groups are stopped and disabled first because Destroy only takes effect at the end
			// of the frame.
			for (int i = 0; i < activeBlockGroups.Count; i++) {
				activeBlockGroups [i].StopAllCoroutines ();
				activeBlockGroups [i].enabled = false;
				GameObject.Destroy (activeBlockGroups [i].gameObject);
			}
		}
		// Destroyed groups would otherwise stay in the list as dead references.
		activeBlockGroups.Clear ();

		// clear off the finished blocks
		GameObject[] copies = GameObject.FindGameObjectsWithTag ("FinishedBlock");
		for (int i = 0; i < copies.Length; i++) {
			GameObject.Destroy (copies [i].gameObject);
		}
	}
	
	/// <summary>
	/// Draws a white sphere on each target cell and, for cells holding a transform, a green wire
	/// cube if it is placed or a blue one otherwise.
	/// </summary>
	private void OnDrawGizmos() {
		if (fieldPositions == null) return;

		for (int i = 0; i < width; i++) {
			for (int j = 0; j < height; j++) {
				if (targetState[j + i * height]) {
					Gizmos.color = Color.white;
					Gizmos.DrawSphere (fieldPositions[i,j], 0.2f);
				}
				
				// emptiness gizmos
				if (fieldGrid[i,j].transform != null) {
					if (fieldGrid [i, j].placed) {
						Gizmos.color = Color.green;
					} else {
						Gizmos.color = Color.blue;
					}
					Gizmos.DrawWireCube (fieldPositions[i,j], Vector3.one);
				}
			}
		}
	}

	/// <summary>
	/// Fails if any target cell has neither a transform nor the placed flag, or any non-target cell
	/// has both. A non-target cell with a transform that is not placed does not fail.
	/// </summary>
	public bool CheckCompletion () {
		bool result = true; // completion
		for (int i = 0; i < width; i++) {
			for (int j = 0; j < height; j++) {
				if (targetState[j + i * height]) {
					if (fieldGrid[i,j].transform == null && !fieldGrid[i,j].placed) {
						result = false;
                    }
				} else {
					if (fieldGrid[i,j].transform != null && fieldGrid[i,j].placed) {
						result = false;
					}
				}
            }
		}

		return result;
	}

	// Block input relevant functions
	public bool CheckPosWithinGrid (Vector2Int pos) {
		return pos.x >= 0 && pos.x < width && pos.y >= 0 && pos.y < height;
	}

	/// <summary>
	/// Does no bounds check: an outside position throws IndexOutOfRangeException, so test it with
	/// CheckPosWithinGrid first.
	/// </summary>
	public Vector3 WorldPosFromGrid (Vector2Int gridPos) {
		return fieldPositions[gridPos.x, gridPos.y];
	}

	/// <summary>
	/// Linear scan that returns the first cell in column order within the tolerance, ignoring z.
	/// When widthSize exceeds 1, points between cells get (-1,-1), which CheckPosWithinGrid
	/// rejects.
	/// </summary>
	public Vector2Int GridPositionFromWorld (Vector3 worldPos) {
		// find the closest point in the field, hard coded 0.5 min distance (space width)
		for (int i = 0; i < width; i++) {
			for (int j = 0; j < height; j++) {
				if (Mathf.Abs (worldPos.x - fieldPositions[i,j].x) < 0.5f &&
					Mathf.Abs (worldPos.y - fieldPositions[i,j].y) < 0.5f) {
					return new Vector2Int(i, j);
				}
			}
		}

		return new Vector2Int (-1, -1);
	}

	public void ClearHighlightedSpaces () {
		for (int i = 0; i < width; i++) {
			for (int j = 0; j < height; j++) {
				// color the bottom row
				if (j == 0 && targetState[j + i * height]) {
					dropAreaVisualizationObjects[i,j].GetComponent<Renderer> ().material = targetCellMaterial;
				} else {
					dropAreaVisualizationObjects[i,j].GetComponent<Renderer> ().material = normalMat;
				}
			}
		}
	}

	/// <summary>
	/// Every cell is reset before the new highlight; positions outside the grid are skipped
	/// silently by HighlightGridSpace.
	/// </summary>
	public void HighlightGroupPosition (Vector2Int[] gridPositions) {
		ClearHighlightedSpaces ();

		for (int i=0;i<gridPositions.Length; i++) {
			HighlightGridSpace (gridPositions[i]);
		}
	}

	private void HighlightGridSpace (Vector2Int gridPos) {
		if (!CheckPosWithinGrid (gridPos)) return;

		dropAreaVisualizationObjects[gridPos.x, gridPos.y].GetComponent<Renderer> ().material = highlightedMat;
	}

	public void AddGroupToGrid (BlockGroup group) {
		activeBlockGroups.Add (group);
		targetFilled = CheckCompletion ();
	}

	public void RemoveGroupFromGrid (BlockGroup group) {
		activeBlockGroups.Remove (group);
		targetFilled = CheckCompletion ();
	}

	public void OnBlocksSettled () {
		targetFilled = CheckCompletion ();
	}

	/// <summary>
	/// The level is marked completed before GrantBadges runs, and GrantBadges reads the completion
	/// count to decide the bronze badge.
	/// </summary>
	private void FinishPlan () {
		LevelCompleteInfo completeInfo = new LevelCompleteInfo (currentTarget);
		completeInfo.Completed = true;

		BadgeGranter.GrantBadges ();

		if (WebComms.LoggedIn ()) {
			SendLevelEvent ();
		}

		GameController.instance.EndGame ();

		interactiveActive = false;
		// ClearField keeps fieldPositions, so the final prefabs below are placed on the same cell
		// positions.
		ClearField ();
		for (int i = 0; i < width; i++) {
			for (int j = 0; j < height; j++) {
				// A negative key leaves the cell empty; any other key indexes finalBlockPrefabs,
				// using the same column-major index as the target.
				if (currentTarget.finalStateKey[j + i * height] >= 0) {
					Instantiate<GameObject> (finalBlockPrefabs[currentTarget.finalStateKey[j+i*height]], fieldPositions[i,j], Quaternion.identity);
				}
			}
		}
	}

	private void SendLevelEvent () {
		// The name is wrapped in double quotes below, so inner double quotes become single quotes:
		// a"b is sent as "a'b".
		string levelName = currentTarget.levelName.Replace ('"', '\'');
		// Send the event that they completed
		List<Pair<string, string>> levelCompleteData = new List<Pair<string, string>>();
		levelCompleteData.Add(new Pair<string, string>("completed", "true"));
		levelCompleteData.Add(new Pair<string, string>("levelName", "\""+levelName+"\""));
		EventManagerBase.SendDataEvent("levelCompleted", levelCompleteData);
	}

	public void DemolishLevel () {
		StartCoroutine (demolishRoutine ());
	}

	/// <summary>
	/// Removes one group per step about 16 ms apart. The loop only moves on if each DestroyGroup
	/// call leads to that group leaving activeBlockGroups; otherwise it repeats on index 0.
	/// </summary>
	private IEnumerator demolishRoutine () {
		if (AudioManager.instance != null) {
			AudioManager.instance.PlayDemolishSound ();
		}
		while (activeBlockGroups.Count > 0) {
			activeBlockGroups [0].StopAllCoroutines ();
			activeBlockGroups [0].DestroyGroup ();
			yield return new WaitForSeconds (0.016f);
		}

		if (AudioManager.instance != null) {
			AudioManager.instance.PlayDemolishSound ();
		}
		activeBlockGroups.Clear ();
	}

	private void Update () {
		// proper level completion
		if (checkingCompletion && targetFilled) {
			checkingCompletion = false;

			FinishPlan ();
		}
			
		// debug level completion
		if (Input.GetKeyDown (KeyCode.W)) {
			checkingCompletion = false;

			FinishPlan ();
		}

		// block gravity handling
		bool fallOccured = false;
		// Gravity repeats within one frame, with fresh sets each pass, until a pass causes no
		// unsupported fall.
		do {
			fallOccured = false;
			
			// looping
			HashSet<BlockGroup> nonSupportedGroups = new HashSet<BlockGroup>(activeBlockGroups);
			HashSet<BlockGroup> supporting = new HashSet<BlockGroup>();
			HashSet<BlockGroup> toIterate = new HashSet<BlockGroup>();
			HashSet<BlockGroup> newSupporters = new HashSet<BlockGroup>();
			
			// inital support check
			foreach (BlockGroup group in activeBlockGroups) {
				for (int i = 0; i < width; i++) {
					if (group.ContainsGridPoint (new Vector2 (i, 0))) {
						toIterate.Add (group);
						nonSupportedGroups.Remove (group);
						break;
					}
				}
			}
			
			// Flood fill upward. If A is on row 0, B rests on A and C on B, pass one finds B, pass
			// two finds C, and pass three finds nothing and ends the loop.
			do {
				// check all nonsupported
				foreach (BlockGroup supporter in toIterate) {
					foreach (BlockGroup nonSupported in nonSupportedGroups) {
						if (BlockSupportsOther (supporter, nonSupported)) {
							newSupporters.Add (nonSupported);
						}
					}
				}

				nonSupportedGroups.ExceptWith (newSupporters);
				
				supporting.UnionWith (toIterate);
				toIterate.Clear ();
				
				toIterate.UnionWith (newSupporters);
				newSupporters.Clear ();
			} while (toIterate.Count > 0);
			
			// blocks falling logic
			foreach (BlockGroup group in nonSupportedGroups) {
				float result = group.FallOne ();
				
				if (result > 0f) {
					// only matters if nothing above it supports it
					bool supported = false;
					foreach (BlockGroup supporter in supporting) {
						if (BlockSupportsOther(supporter, group)) {
							supported = true;
						}
					}
					if (!supported) {
						fallOccured = true;
                    }
                }
			}

			// end gravity
			foreach (BlockGroup group in supporting) {
				group.OnFallEnd();
            }
			
		} while (fallOccured);
	}

	/// <summary>
	/// True when any cell of the supporter has a cell of the other group directly above it in the
	/// same column.
	/// </summary>
	private bool BlockSupportsOther (BlockGroup supporter, BlockGroup supportCheck) {
		foreach (Vector2Int gridPos in supporter.ChildGridPositions ()) {
			if (supportCheck.ContainsGridPoint (new Vector2 (gridPos.x, gridPos.y + 1))) {
				return true;
			}
		}
		return false;
	}
}
