/*
 * Handles the production panel's clicks and keeps its selection and upgrade state.
 * ProductionGUI.init creates it, and init must be called afterwards; init takes the queue and sets
 * up the ReplayPanel on the same object with the panel's height, button size and color. The panel
 * reads unitSelected and isAwaitingUpgradeClick when it draws, and this class sets the panel's
 * switchPanelEnabled. The pause and replay buttons drive GameTime and the replay panel together.
 */
using Game;
using SoundSystem;
using UnityEngine;

public class ProductionGUIController {
    
    /// <summary>
    /// Index of the selected queue slot, or -1 for none.
    /// </summary>
    internal int unitSelected = -1;
	
	private ProductionGUI gui;
	private ReplayPanel replayPanel;
	private UnitQueue queue;
	private bool isAwaitingUpgradeClick;

	public ProductionGUIController(ProductionGUI gui)
    {
		this.gui = gui;
	}
	
	public bool GetIsAwaitingUpgradeClick() 
	{
		return isAwaitingUpgradeClick;
	}

	internal void init() {
		queue = this.gui.queue;
		
		// init replay panel
		replayPanel = this.gui.gameObject.GetComponent<ReplayPanel>();
		replayPanel.moveUp(this.gui.height);
		// The button size is set before replayPanel.init because init sizes its buttons from it.
		replayPanel.setButtonSize(this.gui.getSettingsButtonsize());
		replayPanel.setColor(this.gui.playerColor);
		replayPanel.init();
	}
	
    /// <summary>
    /// A null unit changes nothing. Otherwise it clears the selection, closes the switch panel, and
    /// then selects the slot holding that unit if the queue has it.
    /// </summary>
    public void removeSelectedUnit (Unit unit) {
		if (unit != null) {
			this.unitSelected = -1;
			this.gui.switchPanelEnabled = false;
			for (int i = 0; i < UnitQueue.QUEUE_SIZE; i++) {
				if (queue.units[i] == unit)
					this.unitSelected = i;
			}
		}
	}
	
	/// <summary>
	/// A null unit clears the selection and closes the panel; a unit that is not in the queue
	/// leaves the selection as it was.
	/// </summary>
	public void setSelectedUnit (Unit unit) {
		if (unit == null) {
			unitSelected = -1;
			this.gui.switchPanelEnabled = false;
		} else {
			for (int i = 0; i < UnitQueue.QUEUE_SIZE; i++) {
				if (queue.units[i] == unit)
					unitSelected = i;
			}
		}
	}

	public void disableSwitchPanel() {
		gui.switchPanelEnabled = false;
	}

	internal void unitButtonClicked(int number) {
		SoundManager.InitSound (TrackName.menuButtonPressSound, TrackType.effects);
		// In upgrade mode a unit click spends the upgrade on that slot instead of selecting it.
		if (this.isAwaitingUpgradeClick) {
			this.upgrade(number);
		} else {			
			// Clicking the selected slot again closes an open switch panel; any other click opens
			// it when the queue allows switching.
			if (unitSelected == number && gui.switchPanelEnabled) {
				gui.switchPanelEnabled = false;
			} else {
				if (queue.canSwitchUnits()) {
					gui.switchPanelEnabled = true;
					EventDispatcher.dispatch(Events.SwitchPanelOpened);
				}
			}
			
			unitSelected = number;
			if (queue.units[number] is MobileUnit)
    			UnitSelector.ShowSelected(queue.units[number] as MobileUnit);
		}
	}

	internal void switchButtonClicked(int unitType) {
		SoundManager.InitSound (TrackName.unitSwapButtonSound, TrackType.effects);
		// A queue that is not a Production switches to units of the panel's own player.
		Player player = queue is Production ? (queue as Production).player : gui.GetComponent<Player>();
		VirtualUnit virtualUnit = new VirtualUnit((UnitType) unitType, player);
		// The switch replaces the slot that was selected when the panel opened.
		queue.switchUnit(virtualUnit, this.unitSelected);
		gui.switchPanelEnabled = false;
    }
	
	internal void upgradeButtonClicked() {
		SoundManager.InitSound (TrackName.unitSwapButtonSound, TrackType.effects);
		EventDispatcher.dispatch(Events.UpgradeButtonClicked);
		// Each click toggles upgrade mode, and the event is sent either way.
		if (!this.isAwaitingUpgradeClick) {
			this.isAwaitingUpgradeClick = true;
		} else {
			this.isAwaitingUpgradeClick = false;
		}
	}
	
	/// <summary>
	/// Toggles the panel and pauses while it shows; showMenuButton false gives the Restart form
	/// instead of Quit.
	/// </summary>
	internal void replayButtonClicked() {
		if (replayPanel.isShowing) {
			replayPanel.isShowing = false;
			GameTime.pause(false);
		} else {
			GameTime.pause(true);
			replayPanel.isShowing = true;
			replayPanel.showMenuButton = false;
		}
	}

	/// <summary>
	/// Opens the same panel in its Quit and Continue form.
	/// </summary>
	internal void pauseButtonClicked() {
		GameTime.pause(true);
		replayPanel.isShowing = true;
		replayPanel.showMenuButton = true;
	}
	
	internal void unpauseButtonClicked() {
		GameTime.pause(false);
		replayPanel.isShowing = false;
	}
	
	private void upgrade(int unitNumber) {
		// Upgrading ends upgrade mode, so one upgrade-button click upgrades one unit.
		this.queue.units[unitNumber].upgrade();
		this.isAwaitingUpgradeClick = false;
	}

}
