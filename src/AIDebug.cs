/*
 * Draws a debug overlay of the AI's state while debugging is on. Each live unit in the
 * blackboard's goal map gets a black label by its screen position, showing a one-letter type tag
 * and its goal. The top-right corner shows the current plan and, when one is set, the detected
 * opponent focus. It keeps nothing but the blackboard reference that the AI controller assigns.
 */
using System.Collections.Generic;

using UnityEngine;

public class AIDebug : MonoBehaviour {
	internal Blackboard blackboard;
	private Dictionary<Unit, AI.Goal> unitGoals;

	private void OnGUI () {
		if (!CheatMode.isDebugging() || blackboard == null)
			return;

		// read the goals each frame, as the controller hands over a new blackboard when it
		// starts again
		unitGoals = blackboard.read(Blackboard.Field.Goals) as Dictionary<Unit, AI.Goal>;
		if (unitGoals == null)
			return;

		// draw debug info for goals
		foreach(KeyValuePair<Unit,AI.Goal> goal in unitGoals) {
			Unit unit = goal.Key;
			if (unit == null || !unit.enabled)
				continue;
			Vector3 screenPos = Camera.main.WorldToScreenPoint(unit.transform.position);
			// Screen y is flipped because WorldToScreenPoint counts from the bottom while GUI
			// rectangles count from the top; the label is offset 30 pixels up and left.
			Rect rect = new Rect(screenPos.x - 30, Screen.height - screenPos.y - 30, 100, 50);
			string text = typeAbbreviation(unit) + ":" + goal.Value;
			GUI.color = Color.black;
			GUI.Label(rect, text);
		}

		// draw debug text for plans
		object aiPlan = blackboard.read(Blackboard.Field.CurrentPlan);
		GUI.color = Color.white;
		GUI.Label (new Rect(Screen.width - 150, 30, 150, 50), "AI plan: " + aiPlan);
		object detectedPlayerFocus = blackboard.read(Blackboard.Field.OpponentUnitFocus);
		if (detectedPlayerFocus != null) {
			GUI.Label (new Rect(Screen.width - 150, 80, 150, 50), "Detected player focus: " + detectedPlayerFocus);
		}
	}

	/// <summary>
	/// Checks run in order and the first match wins; any type not listed gets an empty tag.
	/// </summary>
	private string typeAbbreviation(Unit u) {
		if (u is AttackerFast)
			return "R";
		if (u is AttackerRanged)
			return "S";
		if (u is AttackerStrong)
			return "B";
		if (u is Cloaker)
			return "c";
		if (u is Defender)
			return "D";
		if (u is Detector)
			return "d";
		if (u is Upgrader)
			return "u";
		return "";
	}
}
