/*
 * Back button for the multiplayer screens. From Friends it returns to the lobby and leaves the
 * room, and from Config it leaves the game to the lobby. Otherwise, including when there is no
 * LoginManager, it disconnects from Photon and loads the main menu.
 */
using UnityEngine;

public class MultiplayerBack : MonoBehaviour {





	void OnClick()
	{

		GameObject multiMenu = GameObject.Find("LoginManager");
		if(multiMenu != null)
		{
			MultiplayerMenu m = multiMenu.GetComponent<MultiplayerMenu>();
			if(m.activePanel == MultiplayerMenu.Panels.Friends)
			{
				m.showLobby();
				MultiplayerMGR.instance.leaveRoom();
				return;
			}
			else if(m.activePanel == MultiplayerMenu.Panels.Config)
			{
				MultiplayerMGR.instance.LeaveGameToLobby();
				return;
			}
		}

		MultiplayerMGR.instance.initiatedDisconnect=true;
		MultiplayerMGR.instance.disconnect();
		Application.LoadLevel("MainMenu");
	}
}
