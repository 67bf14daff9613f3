using UnityEngine;
using SoundSystem;
using Game;

/// <summary>
/// A node in the game world. May be a base, critical point, or neutral node. 
/// Also handles victory conditions.
/// </summary>
public class Node : MonoBehaviour, EventObserver
{
	private Player controllingPlayer;
	private Player capturingPlayer;

	public int captureTimeSeconds=1;
	private double timeToCapture=0;
	private bool hasTriggered;
	private bool hasBeenCaptured=false;
	/// <summary>
	/// Victory is checked 6 seconds after a capture, so collisions that happen in that time can
	/// settle first.
	/// </summary>
	private double timeToVictoryCheck=6;
	
	public void onEvent(Events eventType)
	{
		if (eventType == Events.LevelStarted)
		{
			// Capturing and colouring stay inactive until the level has started.
			hasTriggered=true;
		}
	}
	public void setControllingPlayer (Player player)
	{
		controllingPlayer = player;
	}

	public Player getControllingPlayer ()
	{
		return controllingPlayer;
	}

	void Awake(){
		EventDispatcher.listenForEvent(Events.LevelStarted, this);
	}

	void Update ()
	{
		if(!hasTriggered)
		{
			return;
		}

		if (capturingPlayer != null) {
			// Capture uses GameTime, while the victory countdown below uses real Time.
			timeToCapture-=GameTime.deltaTime;
			if(timeToCapture<=0){
				captured();
			}
		}

		// A defeated owner gives the node back to neutral white.
		if(controllingPlayer!=null && controllingPlayer.isDefeated()){
			controllingPlayer=null;
            gameObject.GetComponent<Renderer>().material.color=Color.white;
		}

		setColor();

		//count down victory check time
		//gets called then waits 6 seconds incase of collision
		if (hasBeenCaptured==true) {
			timeToVictoryCheck-=Time.deltaTime;
			if(timeToVictoryCheck<=0){
				hasBeenCaptured=false;
				timeToVictoryCheck=6;
				VictoryCondition victory = (VictoryCondition)FindObjectOfType (typeof(VictoryCondition));
				if(victory!=null){
					victory.checkVictory();
				}else{
					//much winning
					Application.LoadLevel("MenuScene");
				}
			}
		}
	}
	
	void OnTriggerExit (Collider collider)
	{
		Unit unit = collider.gameObject.GetComponent<Unit>();
		// Only the capturing player's unit leaving cancels the capture and resets the timer.
		if (unit != null && unit.getPlayer()==capturingPlayer) {
			capturingPlayer=null;
			setColor();
			timeToCapture=captureTimeSeconds;
		}
	}

	void OnTriggerStay (Collider collider)
	{
		Unit unit = (Unit)collider.gameObject.GetComponent (typeof(Unit));
		if (unit != null) {
			//if you're an attacker, or a defender of the controlling player
			if( (unit is AttackerUnit) || (unit is Defender && unit.getPlayer()==controllingPlayer)){
				//if your player was in control and you get attacked, switch capture player 
				//to none
				if(unit.getPlayer()==controllingPlayer){
					capturingPlayer=null;

				//if there was no one currently capturing, begin capturing
				}else if(capturingPlayer==null){ //nobody currently capturing
					capturingPlayer=unit.getPlayer();
					timeToCapture=captureTimeSeconds;
				//do nothing if it's the same player as the capturing player
				}else if (unit.getPlayer() != capturingPlayer){
					// When two players contest the node, nobody captures it.
					capturingPlayer=null;
				}
			}
				
		}
	}

	private void captured ()
	{
		//If player 2 was taking control, and player 1 loses control
		//player 1 looses
		//dirty dirty hack lololol
		if (controllingPlayer != null && controllingPlayer.getBaseNode () == this) {
			controllingPlayer.defeat ();
		}
		controllingPlayer = capturingPlayer;
		
		SoundSystem.SoundManager.InitSound(SoundSystem.TrackName.captureBaseSound,TrackType.music);

		hasBeenCaptured = true;
		timeToVictoryCheck = 6;
	}

	private void setColor() {
        Color color = controllingPlayer ? 
            controllingPlayer.color : Color.white;
		if (timeToCapture < captureTimeSeconds && timeToCapture > 0) {
					// While a capture runs the colour fades toward black as the timer falls, with
					// alpha held at 1.
					color *= (float) (timeToCapture / captureTimeSeconds);
					color.a = 1;
		}
        gameObject.GetComponent<Renderer>().material.color = color;
	}
}
