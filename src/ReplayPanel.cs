/*
 * Shows a dialog box over a paused game in one of two forms. With showMenuButton set it is a pause
 * dialog offering Quit and Continue; otherwise it is a restart prompt offering Restart and
 * Continue. The owner sets the button size and color and then calls init, which turns the editor
 * percentages into screen rectangles. OnGUI draws nothing until isShowing is set. Continue hides
 * the box and resumes GameTime, and the first button loads either the menu scene or the current
 * level again.
 */
using UnityEngine;

public class ReplayPanel : MonoBehaviour {
	
	public Texture boxTexture;
	public int percentOfScreenWidth = 30;
	public int percentOfScreenHeight = 30;
	public string pausetext = "Paused";
	public string replaytext = "Restart level?";
	public string replayCaption = "Restart";
	public string menuCaption = "Quit";
	public string continueCaption = "Continue";
	public bool alignLeft;
	public GUIStyle replayButtonStyle;
	public GUIStyle menuButtonStyle;
	public GUIStyle continueButtonStyle;
	public GUIStyle textStyle;
	public string menuScene = "MenuScene";
	public int topPadding = 20;
	public int buttonYPosition = 60;
	public int buttonXPosition = 20;
		
	internal bool isShowing;
	internal bool showMenuButton;

	private Rect boxRect;
	private int bottomMargin;
	private int buttonSize;
	private Rect textRect;
	private Rect button1Rect;
	private Rect button2Rect;
	private Rect caption1Rect;
	private Rect caption2Rect;
	private Color color;
	private GUIStyle textStyleSmall;
	
	internal void init() {
		// screen coordinates from editor values
		int width = this.percentOfScreenWidth * Screen.width / 100;
		int height = this.percentOfScreenHeight * Screen.height / 100;
		int x = 0;
		if (!this.alignLeft)
			x = Screen.width / 2 - width / 2;
		int y = Screen.height / 2 - height / 2;
		this.boxRect = new Rect(x, y, width, height);
		// The padding and button positions are percents of the box, so with the box above the text
		// starts 36 pixels down and the buttons start 108 pixels down.
		int textYPos = y + this.topPadding * height / 100;
		this.textRect = new Rect(x + 10, textYPos, width - 20, height / 4);
		// The first button is inset from the left edge and the second by the same amount from the
		// right; both use buttonSize, which must be set before init.
		int button1XPos = (int) this.boxRect.x + this.buttonXPosition * width / 100;
		int buttonYPos = (int) this.boxRect.y + this.buttonYPosition * height / 100;
		this.button1Rect = new Rect(button1XPos, buttonYPos, this.buttonSize, this.buttonSize);
		int button2XPos = (int) (this.boxRect.x + this.boxRect.width - this.buttonXPosition * width / 100 - this.buttonSize);
		this.button2Rect = new Rect(button2XPos, buttonYPos, this.buttonSize, this.buttonSize);

		// The font scales with screen width: 40 at 900 pixels wide, 44 at 1000; captions use half
		// that size.
		this.textStyle.fontSize = 40 * Screen.width / 900;
		this.textStyleSmall = new GUIStyle();
		this.textStyleSmall.font = this.textStyle.font;
		this.textStyleSmall.fontSize = this.textStyle.fontSize / 2;
		this.textStyleSmall.alignment = TextAnchor.MiddleCenter;
		this.textStyleSmall.normal.textColor = this.textStyle.normal.textColor;
		// Captions sit an eighth of a button below each button and are as tall as the small font.
		this.caption1Rect = new Rect (this.button1Rect.x, buttonYPos + buttonSize + buttonSize/8, this.buttonSize, this.textStyleSmall.fontSize);
		this.caption2Rect = new Rect (this.button2Rect.x, buttonYPos + buttonSize + buttonSize/8, this.buttonSize, this.textStyleSmall.fontSize);
	}

	internal void OnGUI() {
		if (this.isShowing) {
			// box:
			GUI.color = this.color;
			GUI.DrawTexture(this.boxRect, this.boxTexture);
			// title:
			if (this.showMenuButton) {
				GUI.Label(this.textRect, this.pausetext, this.textStyle);
				GUI.Label(this.caption1Rect, this.menuCaption, this.textStyleSmall);
				GUI.Label(this.caption2Rect, this.continueCaption, this.textStyleSmall);
			} else {
				GUI.Label(this.textRect, this.replaytext, this.textStyle);
				GUI.Label(this.caption1Rect, this.replayCaption, this.textStyleSmall);
				GUI.Label(this.caption2Rect, this.continueCaption, this.textStyleSmall);
			}
			// buttons:
			GUIStyle style1 = this.showMenuButton ? this.menuButtonStyle : this.replayButtonStyle;
			if (GUI.Button(this.button1Rect, string.Empty, style1)) {
				this.btn1Clicked();
			}
			
			if (GUI.Button(this.button2Rect, string.Empty, this.continueButtonStyle)) {
				this.isShowing = false;
				GameTime.pause(false);
			}
			
			GUI.color = Color.white;
		}

	}

	/// <summary>
	/// bottomMargin takes the same value, so the box y is set to Screen.height - 2 * y.
	/// </summary>
	internal void moveUp(int y) {
		this.bottomMargin = y;
		this.boxRect.y = Screen.height - y - this.bottomMargin;
	}

	internal void setButtonSize(int pixels) {
		this.buttonSize = pixels;
	}
	
	internal void setColor(Color c) {
		this.color = c;
	}

	private void btn1Clicked() {
		if (this.showMenuButton) {

			// The pause panel stopped the time; the menu needs it running.
			GameTime.pause(false);
			// Loads the scene named by menuScene, "MenuScene" unless changed in the editor.
			Application.LoadLevel(this.menuScene);

		} else {
			// restart the current level:
			Application.LoadLevel(Application.loadedLevelName);

		}
	}
}
