/*
 * Exposes a Photon-style networking API but runs everything locally: offlineMode always reads true
 * and ignores writes, the room, connection and RPC methods do nothing, and the remaining fields
 * are plain static values. Only LoadLevel, which forwards to Application.LoadLevel, and
 * Instantiate take any action.
 */
using System;
using UnityEngine;

public class PhotonNetwork
{
  public static bool connected = false;

  public static bool offlineMode
  {
    get { return true; }
    set { }
  }

  public static bool isMasterClient = false;

  public static object room;
  public static PhotonPlayer player;

  public static object[] playerList = new object[0];

  public static PhotonPlayer masterClient;

  public static string playerName = string.Empty;

  public static void LoadLevel(string sceneName)
  {
    Application.LoadLevel(sceneName);
  }

  public static GameObject Instantiate(string name, Vector3 position, Quaternion rotation, int group)
  {
    // Loads the prefab by name from a Resources folder and instantiates it locally; the group
    // argument is ignored.
    GameObject prefab = (GameObject) Resources.Load(name, typeof(GameObject));
    return UnityEngine.Object.Instantiate(prefab, position, rotation) as GameObject;
  }

  public static void RPC(object obj, string name)
  {

  }

  public static void RPC(object obj, string name, object i)
  {

  }

  public static void RPC(object obj, string name, object i, object j)
  {

  }

  public static void RPC(object obj, string name, object i, object j, int a, int b)
  {

  }

  public static void LeaveRoom()
  {

  }

  public static void LeaveLobby()
  {

  }

  public static void ConnectUsingSettings(string settings)
  {

  }

  public static void JoinRandomRoom(object o, object i, byte b)
  {

  }

  public static void CreateRoom(string roomName, object o, object i, object i2)
  {

  }

  public static void Disconnect()
  {

  }
}
