/*
 * Lists the goals an AI can pursue, from stopping and assaulting to defending, grouping and
 * capturing.
 */
namespace AI
{
    public enum Goal {
        Stop,
        Assault,
        StealthAssault,
        Intercept,
        Withdraw,
        Explore,
        Defend,
        Group,
        Capture
    }
}
