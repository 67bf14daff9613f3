/// <summary>
/// Two static target markers declared without initializers, so both start as null.
/// </summary>
public class PhotonTargets
{
  public static object Others, AllBuffered;
}
