/**
 * Reads current blackboard and triggers experts
 * accordingly on a round robin basis.
 */
class Arbiter : IArbiter
{
    private IExpert[] experts;
    private int nextExpert;

    internal Arbiter(IExpert[] experts)
    {
        this.experts = experts;
        nextExpert = 0;
    }

    /**
     * Iterate through each expert system periodically.
     */
    public void runExpertSystems()
    {
        // Throws if the expert array is empty. The index wraps so the experts run in turn.
        experts[nextExpert].run();
        nextExpert++;
        if (nextExpert >= experts.Length)
            nextExpert = 0;
    }
}
