/*
 * Spawns the player prefab at its own pose on Start, through PhotonNetwork from the "player"
 * resource when networked, otherwise locally.
 */
using UnityEngine;
using Facebook;



public class PlayerCreator : MonoBehaviour {

	public GameObject player;
	
	void Start () {
		if(MultiplayerMGR.instance.inGame && MultiplayerMGR.instance.mode == MultiplayerMGR.NETWORK) {
			Debug.Log("Instantiating player mode 1");
			GameObject ftw = PhotonNetwork.Instantiate("player", player.transform.position, player.transform.rotation, 0);
		} else {
			Debug.Log("Instantiating player");
			GameObject ftw = (GameObject)Instantiate(player, player.transform.position, player.transform.rotation);
		}
	}
}
