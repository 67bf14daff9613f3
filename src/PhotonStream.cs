/// <summary>
/// Stream whose SendNext discards its value and whose ReceiveNext always returns null.
/// </summary>
public class PhotonStream
{
  public bool isWriting;

  public void SendNext(object b)
  {
  }

  public object ReceiveNext()
  {
    return null;
  }
}
