/*
 * Draws a health bar at each visible mobile unit of every Production once the level-loaded event
 * has fired, and draws nothing before that. If no productions were set in the inspector, the
 * scene's Production objects are found when the event arrives.
 */
using UnityEngine;
using Game;

public class HealthBarGUI : MonoBehaviour, EventObserver {

	public int yOffset = 40;
	public Production[] productions;
	public Texture healthBarGraphics;
	public int barWidth = 40, barHeight = 10;

	private bool hasTriggered = false;

	private Game.Events trigger = Events.LevelLoaded;

	private void Awake() {
		EventDispatcher.listenForEvent(trigger, this);
	}

	public void onEvent(Game.Events eventType) {
		init ();
		hasTriggered = true;
	}
	
	private void init() {
		if(productions == null || productions.Length == 0) {
			productions = FindObjectsOfType(typeof(Production)) as Production[];
		}
	}
	
	private void OnGUI () {
		if (!hasTriggered) {
			return;
		}

		for (int i = 0; i < productions.Length; ++i) {
			showHealthBars(productions[i].units);
		}
	}
	
	private void showHealthBars(IUnit[] units) {
		for (int i = 0; i < units.Length; ++i) {
			if(units[i] is MobileUnit) { 
				MobileUnit unit = (MobileUnit)units[i];
				showHealthBar(unit);
			}
		}
	}
	
	private void showHealthBar(MobileUnit unit) {
		if(unit != null
           && unit.gameObject != null
           && unit.gameObject.activeSelf
           && unit.isVisible()) {
			Vector3 screenPos = Camera.main.WorldToScreenPoint(unit.transform.position);
			showHealthBarAtPos (unit.getHealth(), screenPos);
		}
	}

	protected virtual void showHealthBarAtPos(double health, Vector3 screenPos) {
		// Sizes are in thousandths of the screen: with health 1, barWidth 40 and a 1000-pixel-wide
		// screen the bar is 40 pixels wide, and it shrinks in proportion to health.
		int width = (int)(health * Screen.width * barWidth / 1000);
		int height  = Screen.height * barHeight / 1000;
		//Position is at centre of health bar.
		int x = (int)screenPos.x - width / 2;
		int y = Screen.height * yOffset / 1000;
		// Screen y grows upward but GUI y grows downward, so the point is flipped and then moved
		// yOffset thousandths of the screen height further down.
		y = Screen.height - (int)screenPos.y + y;
        Rect healthBarRect = new Rect(x, y, width, height);
        GUI.DrawTexture(healthBarRect, healthBarGraphics);
	}
}
