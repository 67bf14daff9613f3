/*
 * Draws the bottom production panel: a row of unit buttons for the queue with progress bars, a
 * pop-up switch panel, an upgrade button, and replay and pause buttons. Nothing draws until the
 * LevelLoaded event arrives. onEvent first runs init, which measures everything from the screen
 * size and creates the controller. It then runs init2, which lays out the settings area, builds
 * the bar textures and initializes the controller, and only after that does hasTriggered let OnGUI
 * draw. Clicks go to ProductionGUIController, which sets switchPanelEnabled and its own selection
 * and upgrade state, and OnGUI reads these back each frame. Progress parts are drawn only when the
 * queue is a Production.
 */
using UnityEngine;
using Game;

public class ProductionGUI : MonoBehaviour, EventObserver {

	// input parameters
	public int percentOfScreenWidth;
	public int padding;
	public Texture boxTexture;
	public Texture switchBoxTexture;
	public GUIStyle unitButtonStyle;
	public GUIStyle switchButtonStyle;
	public GUIStyle upgradeButtonStyle;
	public GUIStyle replayButtonStyle;
	public GUIStyle pauseButtonStyle;
	public GUIStyle unpauseButtonStyle;
	public int progressBarHeight = 10; // percent of button size
	public Texture switchIconTexture;
	public float bigSwitchSymbolSize = 1.5f; // fraction of switch box height
	public int switchIconSize = 20; // percent of button size
	public Texture timerTexture;
	public double switchTimerY = 0.9; // fraction of button size
	public double switchTimerHeight = 0.1; // fraction of button size
	public double switchTimerLength = 0.9; // fraction of button size
	public int highlightWidthPercent = 8; // percent of button size
	public UnitQueue queue;

	// filled by this class
	[HideInInspector]
	public ProductionGUIController controller;
	/// <summary>
	/// Set by the controller; when true the switch panel draws above the main panel and getHeight
	/// includes its row.
	/// </summary>
	internal bool switchPanelEnabled;
	internal Color playerColor;
	internal Color upgradeColor;

	private int width;
	[HideInInspector]
	public int height;
	private int totalPaddingWidth; // the sum of the 11 paddings in the panel
	private int paddingPixels; // the size of one padding (the smallest) in the panel
	private int buttonPixelSize;
	private int progressBarPixelHeight;
	private int progressBarPadding; // the space between the button and the progress bar
    private int upgradeButtonPosition;
	private int settingsButtonSize;
	private Rect settingsRect;
	private int gameTimeSliderHeight;
	private int switchHeight;
	private int highlightWidth;
	private Rect boxRect;
	private Texture2D progressBarTexture;
	private Texture2D progressBarBackgroundTexture;
	private Texture2D progressMarkerTexture;
	
	private double upgradeIconSize = 0.6;
	
	private bool hasTriggered;
	private GUIStyle iconStyle = new GUIStyle();
	
	/// <summary>
	/// Awake subscribes with this event and OnDestroy removes the same subscription.
	/// </summary>
	private Events trigger = Events.LevelLoaded;
	
	void Awake() {
		EventDispatcher.listenForEvent(trigger, this);
	}
	
	/// <summary>
	/// Order matters: init creates the controller and the sizes that init2 and controller.init
	/// read.
	/// </summary>
	public void onEvent (Events eventType) {
		this.init();
		this.init2();
		hasTriggered = true;
	}
	void OnDestroy() {
		EventDispatcher.remove(trigger, this);
	}
	
	public int getHeight() {
		if (this.switchPanelEnabled)
			return this.height + this.switchHeight;
		else 
			return this.height;
	}

	internal void init() {
		// Both percentages are of screen width. With width 1000, percentOfScreenWidth 80 and
		// padding 11, the panel is 800 wide, its paddings total 110 and one padding is 10. The
		// remaining 690 is split among the QUEUE_SIZE buttons.
		this.width = this.percentOfScreenWidth * Screen.width / 100;
		this.totalPaddingWidth = this.padding * Screen.width / 100;
		this.paddingPixels = this.totalPaddingWidth / 11;
		this.buttonPixelSize = (this.width - this.totalPaddingWidth) / UnitQueue.QUEUE_SIZE;
		this.progressBarPixelHeight = this.progressBarHeight * this.buttonPixelSize / 100;
		// Bars of 9 pixels or less get a fixed 3-pixel gap, taller ones a third of their height. A
		// 100-pixel button at the default 10 percent gets a 10-pixel bar and a 3-pixel gap, so
		// with 10-pixel padding the panel is 100 + 20 + 10 + 3 = 133 high.
		this.progressBarPadding = this.progressBarPixelHeight <= 9 ? 3 : this.progressBarPixelHeight / 3;
		this.height = this.buttonPixelSize + this.paddingPixels * 2 + this.progressBarPixelHeight + this.progressBarPadding;
		
		// The panel spans the full screen width at the bottom; every row and the settings area
		// take their y from this rectangle.
		this.boxRect = new Rect(0, Screen.height - this.height, Screen.width, this.height);
		
		this.switchHeight = this.buttonPixelSize + 2 * this.paddingPixels;
		
        this.highlightWidth = this.buttonPixelSize * highlightWidthPercent / 100;
		// The highlight frame is kept at least 2 pixels wide; at the default 8 percent a 100-pixel
		// button gets 8.
		if (this.highlightWidth < 2) this.highlightWidth = 2;
		
		// The upgrade button starts where the unit button area ends, and the settings area follows
		// it.
		this.upgradeButtonPosition = this.width;
		
		// The color comes from the production's player, or from this object's Player component
		// when the queue is not a Production.
		this.playerColor = (this.getProduction() != null ? this.getProduction().player : GetComponent<Player>()).color;
        this.upgradeColor = Color.white;

		controller = new ProductionGUIController (this);
	}
	
	internal void init2() {
		this.initSettingsPanel();
		this.initProgressBar();
		controller.init();
	}
	
	internal void OnGUI() {
		// Skips drawing until onEvent has run both init steps.
		if (!hasTriggered) return;
		
		GUI.depth = 1;

		GUI.DrawTexture(this.boxRect, this.boxTexture, ScaleMode.StretchToFill);
		
		// draw unit buttons
		for (int i = 0; i < UnitQueue.QUEUE_SIZE; i++) {
			this.showUnitButton(i, (int) this.boxRect.y);
		
		}

		// Later draws paint over earlier ones, so the switch panel and settings appear above the
		// unit row.
		this.showSwitchPanel();
		
		this.showUpgradeButton();
		
		this.showSettingsPanel();
		
	}
	
	internal int getSettingsButtonsize() {
		return this.settingsButtonSize;
	}

	private void initSettingsPanel() {
		this.settingsRect = new Rect();
		// The settings area fills the rest of the panel to the right of the upgrade button, inset
		// by one padding. Its two square buttons share the width, and the game-time slider takes
		// the height above them.
		this.settingsRect.x = this.upgradeButtonPosition + this.buttonPixelSize + this.paddingPixels;
		this.settingsRect.y = this.boxRect.y + this.paddingPixels;
		this.settingsRect.width = Screen.width - this.settingsRect.x - this.paddingPixels;
		this.settingsRect.height = Screen.height - this.settingsRect.y - this.paddingPixels;
		// Two buttons and one padding fit the width: a 210-pixel area with 10-pixel padding gives
		// 100-pixel buttons.
		this.settingsButtonSize = ((int)this.settingsRect.width - this.paddingPixels) / 2;
		this.gameTimeSliderHeight = (int)this.settingsRect.height - this.settingsButtonSize - this.paddingPixels;
		
		// GameTime reads its slider color and rectangle from these static fields, so this needs
		// playerColor from init.
		GameTime.color = this.playerColor;
		GameTime.sliderPosition = new Rect(settingsRect.x, settingsRect.y, settingsRect.width, gameTimeSliderHeight);
	}

	private void initProgressBar() {
		// 1x1 textures stretched to fill act as solid rectangles: white for the empty bar, the
		// player color for the fill, and a half-way blend of the two for the marker.
		this.progressBarBackgroundTexture = new Texture2D(1, 1);
		this.progressBarBackgroundTexture.SetPixel(0, 0, Color.white);
		this.progressBarBackgroundTexture.Apply();
		this.progressBarTexture = new Texture2D(1, 1);
		this.progressBarTexture.SetPixel(0, 0, this.playerColor);
		this.progressBarTexture.Apply();
		Color progressMarkerColor = Color.Lerp (this.playerColor, Color.white, 0.5f);
		this.progressMarkerTexture = new Texture2D(1, 1);
		this.progressMarkerTexture.SetPixel(0, 0, progressMarkerColor);
		this.progressMarkerTexture.Apply();
	}

	private void showUnitButton(int number, int panelY) {
		IUnit unit = queue.units[number];
		int buttonY = panelY + paddingPixels;
		// Buttons go left to right with a padding before each: with 100-pixel buttons and 10-pixel
		// padding, button 2 starts at 10 + 2 * 110 = 230.
		int buttonX = paddingPixels + number * (buttonPixelSize + paddingPixels);
		Rect buttonRect = new Rect(buttonX, buttonY, buttonPixelSize, buttonPixelSize);
		GUIStyle style = this.unitButtonStyle;
		if (GUI.Button(buttonRect, string.Empty, style)) {
			controller.unitButtonClicked(number);
		}

		// While an upgrade click is awaited, the button under the pointer is highlighted;
		// otherwise the selected button is.
		if (controller.GetIsAwaitingUpgradeClick() && buttonRect.Contains(Event.current.mousePosition)) {
			Texture highlight = Icons.getHighlight(unit);
			GUI.color = Color.white;
			GUI.DrawTexture(buttonRect, highlight);
		}
        else if (number == controller.unitSelected)
        {
            Texture highlight = Icons.getHighlight(unit);
            GUI.color = Color.white;
            GUI.DrawTexture(buttonRect, highlight);
        }
		
		// draw button image:
		buttonRect.x += highlightWidth;
        buttonRect.y += highlightWidth;
		buttonRect.width -= highlightWidth * 2;
		buttonRect.height -= highlightWidth * 2;
		// GUI.color tints everything drawn after it, hence the reset to white once the icon is
		// drawn.
		GUI.color = this.playerColor;
		GUI.DrawTexture(buttonRect, unit.getIcon());
		GUI.color = Color.white;

		if (this.getProduction() != null) {
			// The whole part of the progress is the index of the slot in production, so only that
			// button gets the marker and the partial fill.
			bool showMarker = (int) this.getProduction().getProgress() == number; 
			this.showProgressBar(unit, buttonX, buttonY + buttonPixelSize, showMarker);
			
			// The timer goes on the slot at the switch position, and the small switch icon goes on
			// each slot in the switch queue.
			if (this.getProduction().getSwitchPosition() == number) {
				this.showSwitchTimer(buttonX, buttonY);
			}
			if (this.getProduction().isInSwitchQueue(number)) {
				this.showSwitchIcon(buttonX, buttonY);
			}
			
			this.showUnitButtonUpgradeIcon(buttonRect, unit);
		}
	}
	
	private void showProgressBar(IUnit unit, int x, int y, bool showMarker) {
		y += this.progressBarPadding;
		Rect barRect = new Rect(x, y, buttonPixelSize, progressBarPixelHeight);
		// A living unit shows a full bar in the player color; otherwise the bar is white, with the
		// fraction filled on the slot in production.
		if (unit.isAlive()) {
			GUI.DrawTexture(barRect, this.progressBarTexture, ScaleMode.StretchToFill);
		} else {
			GUI.DrawTexture(barRect, this.progressBarBackgroundTexture, ScaleMode.StretchToFill);
			
			// draw progress bar:
			if (showMarker) {
				// Only the fraction counts: progress 2.25 fills a quarter of button 2, which is 25
				// pixels on a 100-pixel button.
				double progress = this.getProduction().getProgress() % 1;
				int progressWidth = (int) (progress * buttonPixelSize);
				Rect progressRect = new Rect(x, y, progressWidth, progressBarPixelHeight);
				GUI.DrawTexture(progressRect, this.progressBarTexture, ScaleMode.StretchToFill);
			}
		}
		// draw progress marker:
		if (showMarker) {
			double progress = this.getProduction().getProgress() % 1;
			int progressPos = x + (int) (progress * buttonPixelSize);
			// The marker reaches past the bar by the gap above and below and is half as wide as it
			// is tall. A 10-pixel bar with a 3-pixel gap gives a 16-by-8 marker centered on the
			// progress point.
			int markerHeight = this.progressBarPixelHeight + 2 * this.progressBarPadding;
			int markerWidth = markerHeight / 2;
			Rect markerRect = new Rect(progressPos - markerWidth / 2, y - this.progressBarPadding, markerWidth, markerHeight);
			GUI.DrawTexture(markerRect, this.progressMarkerTexture, ScaleMode.StretchToFill);
		}
		
	}
	
	private void showSwitchPanel() {
		if (switchPanelEnabled) {
			
			// Available types are counted first so the panel width is known before any button is
			// placed.
			int numberOfAvailableUnits = 0;
			for (int i = 0; i < UnitFactory.numberOfTypes(); i++) {
				if (queue.isUnitTypeAvailable((UnitType)i)) {
					numberOfAvailableUnits += 1;
				}
			}
			
			int panelY = (int) boxRect.y - this.switchHeight;
			int panelWidth = numberOfAvailableUnits * (buttonPixelSize + paddingPixels) + paddingPixels;
			// The panel is centered over the selected button. With 100-pixel buttons, 10-pixel
			// padding, slot 2 selected and 3 types available, the center is 2 * 110 + 50 + 10 =
			// 280, the width is 3 * 110 + 10 = 340, and the left edge is 110.
			int boxCenter = controller.unitSelected * (buttonPixelSize + paddingPixels) + buttonPixelSize / 2 + paddingPixels;
			int panelX = boxCenter - panelWidth / 2;

			// don't let it pass the edges:
			if (panelX < 0)
				panelX = 0;
			if (panelX > Screen.width - panelWidth)
				panelX = Screen.width - panelWidth;

			Rect rect = new Rect(panelX, panelY, panelWidth, switchHeight);
			GUI.DrawTexture(rect, switchBoxTexture);

			// draw big switch symbol
			int iconSize = (int) (bigSwitchSymbolSize * switchHeight);
			// The symbol is bigSwitchSymbolSize times the switch height, centered on the selected
			// button; at 1.5 it is taller than the row, and the buttons drawn next cover it.
			Rect symbolRect = new Rect(boxCenter - iconSize / 2, panelY + switchHeight / 2 - iconSize / 2, iconSize, iconSize);
			GUI.DrawTexture(symbolRect, switchIconTexture);
			

			// draw buttons
			int buttonX = panelX;
			for (int type = 0; type < UnitFactory.numberOfTypes(); type++) {
				if (queue.isUnitTypeAvailable((UnitType) type)) {
					// Each switch button is one button plus two paddings wide, but x advances by
					// one button and one padding, so neighbours overlap by one padding.
					Rect buttonRect = new Rect(buttonX, panelY, buttonPixelSize + 2 * paddingPixels, buttonPixelSize + 2 * paddingPixels);
					if (GUI.Button(buttonRect, string.Empty, this.switchButtonStyle)) {
						// The loop index is used as the UnitType value, so each button reports its
						// own type.
						controller.switchButtonClicked(type);
					}
					
					// draw button image:
					Rect iconRect = new Rect(buttonX + paddingPixels, panelY + paddingPixels, buttonPixelSize, buttonPixelSize);
					GUI.color = this.playerColor;
					GUI.DrawTexture(iconRect, UnitFactory.getIcon(type));
					GUI.color = Color.white;
					
					buttonX += this.buttonPixelSize + this.paddingPixels;
				}
			}
		}
	}
	
	private void showUnitButtonUpgradeIcon(Rect buttonRect, IUnit unit) {
		int upgradeLevel = unit.getUpgradeLevel();
		if (upgradeLevel > 0) {
			Texture icon = Icons.getUpgradeIcon(upgradeLevel);
			// The icon is upgradeIconSize of the inset button width, and its height follows the
			// texture's height-to-width ratio.
			float ratio = (float)icon.height/icon.width;
			int width = (int) (buttonRect.width * upgradeIconSize);
			int height = (int) (width * ratio);
			GUI.color = this.upgradeColor;
	        // For an 84-pixel inset button the icon is 50 wide, starts 17 pixels left of the
	        // button and 50.4 pixels below its top.
	        Rect upgradeIconRect = new Rect(buttonRect.x - buttonRect.height/2f + width/2, buttonRect.y + buttonRect.height * 3f/5f, width, height);
            GUI.Box(upgradeIconRect, icon, iconStyle);
			GUI.color = Color.white;
		}
	}
	
	/// <summary>
	/// Returns null when the queue is not a Production, and the callers then skip the parts that
	/// need it or take this object's Player.
	/// </summary>
	private Production getProduction() {
		if (queue is Production) {
			return queue as Production;
		} else return null;
	}
	
	private void showSwitchTimer(int buttonX, int buttonY) {
		int timerX = buttonX + buttonPixelSize / 2;
		int timerY =  Screen.height - height + (int) (buttonPixelSize * switchTimerY);
		int timerHeight = (int) (buttonPixelSize * switchTimerHeight);
		// The timer shrinks toward zero as switch progress goes from 0 to 1 and stays centered on
		// the button: at progress 0.5, with 100-pixel buttons and length 0.9, it is 45 pixels
		// wide.
		int timerLength = (int) ((1 - this.getProduction().getSwitchProgress()) * buttonPixelSize * switchTimerLength);
		Rect rect = new Rect(timerX - timerLength / 2, timerY, timerLength, timerHeight);
		GUI.DrawTexture(rect, this.timerTexture);
	}
	
	private void showSwitchIcon(int buttonX, int buttonY) {
		// The switch icon sits in the button's top-right corner, 20 percent of a button in size by
		// default.
		int iconSize = switchIconSize * buttonPixelSize / 100;
		Rect rect = new Rect(buttonX + buttonPixelSize - iconSize, buttonY, iconSize, iconSize);
		GUI.DrawTexture(rect, this.switchIconTexture);
	}

	private void showUpgradeButton() {
		GUI.color = this.playerColor;
		if (this.queue is Production) {
			Production production = queue as Production;
			PlayerUpgrades upgrades = production.player.getUpgrades();
			// The upgrade button shows only for a Production queue whose player has upgrades
			// available.
			if (upgrades.getAvailableUpgrades() > 0) {
				int y = (int) boxRect.y + paddingPixels;
				Rect upgradeButtonRect = new Rect(upgradeButtonPosition, y, buttonPixelSize, buttonPixelSize);
				// While waiting for the target unit, a highlight is drawn under the button, and
				// then the player color is restored for the button itself.
				if (controller.GetIsAwaitingUpgradeClick()) {
					Texture highlight = Icons.getHighlight("upgradeButton");
					GUI.color = Color.white;
					GUI.DrawTexture(upgradeButtonRect, highlight);
					GUI.color = this.playerColor;
				}
				if (GUI.Button(upgradeButtonRect, string.Empty, this.upgradeButtonStyle)) {
					controller.upgradeButtonClicked();
				}
			}
		}
		// This reset covers both the drawn and the skipped case, since the color was set at the
		// start.
		GUI.color = Color.white;
	}

	private void showSettingsPanel() {
		GUI.color = this.playerColor;
		
		// replay button
		int buttonY = (int) settingsRect.y + gameTimeSliderHeight + paddingPixels;
		Rect replayButtonRect = new Rect (settingsRect.x, buttonY, this.settingsButtonSize, this.settingsButtonSize);
		if (GUI.Button(replayButtonRect, string.Empty, this.replayButtonStyle)) {
			controller.replayButtonClicked ();
		}
		
		// pause button
		Rect pauseButtonRect = new Rect (settingsRect.x + this.settingsButtonSize + this.paddingPixels, buttonY, this.settingsButtonSize, this.settingsButtonSize);
		// Pause and unpause share one rectangle; the paused check in each branch means only one of
		// them is drawn per frame.
		if (!GameTime.isPaused() && GUI.Button(pauseButtonRect, string.Empty, this.pauseButtonStyle)) {
			controller.pauseButtonClicked();
		} else if (GameTime.isPaused() && GUI.Button(pauseButtonRect, string.Empty, this.unpauseButtonStyle)) {
			controller.unpauseButtonClicked();
		}

		GUI.color = Color.white;
	}
	
}
