// Stand-in for the Photon network library and its server, not the library: one client alone in its
// room, so it is the master; prefabs are engine assets, so a spawned object is a blank GameObject.
using UnityEngine;

public static class PhotonNetwork
{
    public static bool isMasterClient = true;

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        Debug.Log("PhotonNetwork.Instantiate: " + prefabName);
        GameObject spawned = new GameObject(prefabName);
        spawned.transform.position = position;
        spawned.transform.localRotation = rotation;
        return spawned;
    }
}
