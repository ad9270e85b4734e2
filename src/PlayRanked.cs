/*
 * A click finds the object tagged LoginManager and calls JoinRankedPressed on its MultiplayerMenu.
 */
using UnityEngine;

public class PlayRanked : MonoBehaviour {

	private void OnClick() {
		GameObject.FindGameObjectWithTag("LoginManager").GetComponent<MultiplayerMenu>().JoinRankedPressed();
	}
}
