/*
 * Lists the AI's plans: None, or a strategy such as Rush, Wall or Territory.
 */
namespace AI
{
    public enum Plan {
        None,
        Rush,
        Steamroller,
        SearchAndDestroy,
        Wall,
        Tech,
        Deception,
        Territory
    }
}
