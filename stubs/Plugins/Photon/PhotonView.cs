// Stand-in for Photon PUN's PhotonView: a networked object's id and owner, and RPCs to its MonoBehaviours.
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	public int viewID;
	/// <summary>The owning player's ID; 0 for an object of the scene.</summary>
	public int ownerId;

	public bool isMine { get { return ownerId == 0 || ownerId == PhotonNetwork.player.ID; } }

	public static PhotonView Get(Component component) { return component.GetComponent<PhotonView>(); }
	public static PhotonView Get(GameObject gameObj) { return gameObj.GetComponent<PhotonView>(); }

	/// <summary>Calls the [PunRPC] method on this object's MonoBehaviours: All runs it here at once and on the
	/// others, Others only on the others.</summary>
	public void RPC(string methodName, PhotonTargets target, params object[] parameters) { PhotonNetwork.RPC(this, methodName, target, parameters); }
}
