/*
 * SetCustomProperties replaces the stored table with the given reference instead of merging into
 * it.
 */
using ExitGames.Client.Photon;

public class PhotonPlayer
{
  public Hashtable customProperties;

  public void SetCustomProperties(Hashtable ht)
  {
    this.customProperties = ht;
  }
}
