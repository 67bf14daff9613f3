/// <summary>
/// Implemented by objects registered with Game.EventDispatcher so they are called with the type of
/// each event.
/// </summary>
public interface EventObserver
{
    void onEvent(Game.Events eventType);
}
