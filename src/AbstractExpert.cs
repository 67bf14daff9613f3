/**
 * Abstract super class for all expert systems.
 */
abstract class AbstractExpert : IExpert
{
    protected Blackboard blackboard;


    public abstract void run();

    public AbstractExpert(Blackboard blackboard)
    {
        this.blackboard = blackboard;
    }

}
