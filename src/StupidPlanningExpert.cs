/**
 * Long-term planner: picks one of the level's strategies at random
 * on its first run and keeps it for the rest of the game.
 */
internal class StupidPlanningExpert : AbstractExpert
{
    private AI.Plan[] strategies;
    private bool hasPlanned = false;

    public StupidPlanningExpert(Blackboard blackboard, AI.Plan[] strategies) : base(blackboard)
    {
        this.strategies = strategies;
    }

    public override void run()
    {
        if (hasPlanned)
        {
            return;
        }
        AI.Plan plan = strategies[UnityEngine.Random.Range(0, strategies.Length)];
        blackboard.write(Blackboard.Field.CurrentPlan, plan);
        hasPlanned = true;
    }
}
