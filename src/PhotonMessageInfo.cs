/// <summary>
/// Empty class with no members; only its type can be used.
/// </summary>
public class PhotonMessageInfo
{
}
