/*
 * Component holding a view id and an ownership flag; its RPC does nothing.
 */
using UnityEngine;

public class PhotonView : MonoBehaviour
{


  public int viewID;

  public bool isMine;

  public void RPC(string a, object b, string c)
  {

  }
}
