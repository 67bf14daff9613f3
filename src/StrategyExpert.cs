/**
 * Team strategy for the current plan. Runs after DefaultStrategyExpert
 * and overrides its goals with priority goals where the plan asks for it;
 * plans without a team strategy keep the default goals.
 */
internal class StrategyExpert : AbstractExpert
{
    private RushStrategyExpert rush;
    private DeceptionStrategyExpert deception;

    public StrategyExpert(Blackboard blackboard) : base(blackboard)
    {
        rush = new RushStrategyExpert(blackboard);
        deception = new DeceptionStrategyExpert(blackboard);
    }

    public override void run()
    {
        AI.Plan currentPlan = (AI.Plan)blackboard.read(Blackboard.Field.CurrentPlan);
        if (currentPlan == AI.Plan.Rush)
        {
            rush.run();
        }
        else if (currentPlan == AI.Plan.Deception)
        {
            deception.run();
        }
    }
}
