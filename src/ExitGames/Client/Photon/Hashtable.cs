/*
 * Gives the Photon namespace a Hashtable type with all of System.Collections.Hashtable's
 * behaviour.
 */
using System.Collections;

namespace ExitGames.Client.Photon
{
  public class Hashtable : System.Collections.Hashtable
  {
  }
}
