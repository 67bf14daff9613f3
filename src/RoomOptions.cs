/// <summary>
/// Room settings with a player limit that defaults to 0.
/// </summary>
public class RoomOptions
{
  public int maxPlayers = 0;
}
