/*
 * A click finds the object tagged LoginManager and calls JoinRandomPressed on its MultiplayerMenu.
 */
using UnityEngine;

public class PlayRandom : MonoBehaviour {

	private void OnClick() {
		GameObject.FindGameObjectWithTag("LoginManager").GetComponent<MultiplayerMenu>().JoinRandomPressed();
	}
}
