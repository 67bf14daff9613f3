using UnityEngine;
using System.Collections.Generic;
using Game;

/**
 * This class makes decisions for the AI player (it thinks)
 * and uses units of the player accordingly (it behaves).
 * 
 * The entity controls a number of units and interacts
 * in a pseudo-natural way with the underlying Game system.
 */

public class AIPlayerController : MonoBehaviour, EventObserver
{
	public Player AIPlayer;

	private Blackboard blackboard;
	private IArbiter arbiter;
	private IExpert[] experts;
	private bool hasTriggered;

	private Game.Events trigger = Game.Events.LevelLoaded;
	protected float actionsPerSecond = 1;
	protected AI.Plan[] strategies = new AI.Plan[1];

	private void Awake ()
	{
		// The AI only starts after LevelLoaded; until then Update does nothing.
		EventDispatcher.listenForEvent (trigger, this);
	}

	/// <summary>
	/// Runs init again for every such event. It resets the blackboard and the experts each time.
	/// </summary>
	public void onEvent (Game.Events eventType)
	{
		init ();
		hasTriggered = true;
	}

	void OnDestroy() {
		EventDispatcher.remove (trigger, this);
	}

	private void init ()
	{
		// init blackboard
		blackboard = new Blackboard ();
		// Seeds the blackboard fields that experts read without null checks, such as Goals and
		// GoalPriority.
		blackboard.write (Blackboard.Field.Me, AIPlayer);
		blackboard.write (Blackboard.Field.CurrentPlan, AI.Plan.None);
        blackboard.write (Blackboard.Field.Goals, new Dictionary<Unit, AI.Goal>());
        blackboard.write (Blackboard.Field.GoalPriority, new Dictionary<Unit, bool> ());
		
		// init experts
		experts = createExperts(blackboard);
		arbiter = new Arbiter (experts);
		
		// do analysis of state
		PreGameAnalysis preGameAnalysis = new PreGameAnalysis (blackboard);
		preGameAnalysis.run ();
	
		// make AI a real player
		AIPlayer.setIsAI ();

		// attach debugging component
		AIDebug debug = GetComponent<AIDebug> ();
		if (debug != null) {
			debug.blackboard = blackboard;
		}
	}

	/** Override in subclasses to create experts differently */
	internal virtual IExpert[] createExperts(Blackboard blackboard) {
		experts = new IExpert[] {
					new StupidPlanningExpert(blackboard, strategies), /* LONGTERM PLANNING: derives plans from high-level to low-level */
					new DefaultStrategyExpert(blackboard), /* FIRST SHORTTERM PLANNING: identifies units individually proper role */
					new StrategyExpert(blackboard), /* SECOND SHORTTERM PLANNING: may override individual plans for team strat */
					new SteeringExpert(blackboard, actionsPerSecond), /* TACTICAL: interprets plans into unit goals and navigation */
					
					new ProductionExpert(blackboard), /* NEWER: buy new goals to extend plans */
					new VisibilityExpert(blackboard),
					new AnalysisExpert(blackboard)
				};
		return experts;
	}
	
	private void Update ()
	{
		if (hasTriggered) {
			// Runs one expert per frame, so each expert runs once per experts.Length frames.
			arbiter.runExpertSystems ();
		}
	}

    /// <summary>
    /// Has effect only before the LevelLoaded event, because SteeringExpert gets the value when it
    /// is built.
    /// </summary>
    public void setActionsPerSecond(float aps)
    {
        actionsPerSecond = aps;
    }

    public void setStrategies(AI.Plan[] strategies)
    {
        this.strategies = strategies;
    }
}
