using System.Linq;
using UnityEngine;

/// <summary>
/// Same expert order as the base class but without ProductionExpert, so this AI never buys units;
/// the arbiter runs the list one expert per frame in array order.
/// </summary>
public class AIPlayerControllerModern : AIPlayerController
{
	internal override IExpert[] createExperts(Blackboard blackboard)
	{
		return new IExpert[] {
					new StupidPlanningExpert(blackboard, strategies), /* LONGTERM PLANNING: derives plans from high-level to low-level */
					new DefaultStrategyExpert(blackboard), /* FIRST SHORTTERM PLANNING: identifies units individually proper role */
					new StrategyExpert(blackboard), /* SECOND SHORTTERM PLANNING: may override individual plans for team strat */
					new SteeringExpert(blackboard, actionsPerSecond), /* TACTICAL: interprets plans into unit goals and navigation */

					new VisibilityExpert(blackboard),
					new AnalysisExpert(blackboard)
				};
	}
}
