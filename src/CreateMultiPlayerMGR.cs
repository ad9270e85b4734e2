/*
 * Replaces any existing MultiplayerMGR with a fresh copy of the assigned prefab when the scene
 * starts.
 */
using UnityEngine;

public class CreateMultiPlayerMGR : MonoBehaviour  {
    public GameObject multiplayerMGR;

    void Start () {
        if(MultiplayerMGR.instance != null) {
            Destroy(MultiplayerMGR.instance.gameObject);
        }
        Instantiate(multiplayerMGR);
    }
}
