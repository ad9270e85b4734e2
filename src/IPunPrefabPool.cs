using UnityEngine;

/// <summary>
/// Defines how GameObjects get (pre-)Instantiated, used in PhotonNetwork.Instantiate and PhotonNetwork.Destroy.
/// </summary>
public interface IPunPrefabPool
{
    /// <summary>Gets a GameObject instance. GameObject must be set active and position/rotation must be applied.</summary>
    GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);

    /// <summary>Destroys a GameObject (usually by passing it to regular Destroy() or caching it).</summary>
    /// Gets called for each GameObject/PhotonView which gets destroyed by PUN.
    void Destroy(GameObject gameObject);
}
