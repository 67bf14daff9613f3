/*
 * Draws a unit's health bar as one of four textures chosen by thresholds, centred above the unit's
 * screen position. Its size and offset are given in thousandths of the screen.
 */
using UnityEngine;

/**
 * Simple GUI to show health bar as rectangle.
 * Units implement Health to have health bars.
 */
public class HealthBarGUIModern : HealthBarGUI
{
	public Texture health1Texture, health2Texture, health3Texture, health4Texture;
	public float health1 = 0.1f, health2 = 0.4f, health3 = 0.9f;

	protected override void showHealthBarAtPos(double health, Vector3 screenPos)
	{
		// Dimensions and Position
		int width = Screen.width * barWidth / 1000;
		int height = Screen.height * barHeight / 1000;
		int x = (int) screenPos.x - width/2;
		int aboveObject = Screen.height * yOffset / 1000;
		
		// Flips y from screen space to GUI space, then lifts the bar above the object.
		int y = Screen.height - (int) screenPos.y - aboveObject;
		Rect healthBarRect = new Rect(x, y, width, height);
		Texture healthTexture;

		// Thresholds are checked in ascending order, so 0.5 passes 0.1 and 0.4 and takes the third
		// texture; 0.9 and above takes the fourth.
		if (health < health1)
			healthTexture = health1Texture;
		else if (health < health2)
			healthTexture = health2Texture;
		else if (health < health3)
			healthTexture = health3Texture;
		else
			healthTexture = health4Texture;
		GUI.DrawTexture(healthBarRect, healthTexture);
	}
}
