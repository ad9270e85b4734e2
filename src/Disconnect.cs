/*
 * Tears down the multiplayer session in order, then sets initiatedDisconnect to true.
 */
using UnityEngine;

public class Disconnect : MonoBehaviour {
    void OnClick () {
        MultiplayerMGR.instance.resetConfig();
        MultiplayerMGR.instance.leaveRoom();
        MultiplayerMGR.instance.disconnect();
        MultiplayerMGR.instance.initiatedDisconnect = true;
    }
}
