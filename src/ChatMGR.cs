/*
 * Chat log panel. Outgoing messages are echoed locally with the Photon player's name and forwarded
 * through MultiplayerMGR, while incoming ones are appended and make the chat button flash.
 */
using UnityEngine;

public class ChatMGR : Photon.MonoBehaviour {
    private UITextList textList;
    private GameObject chatButtonSprite;
    private GameObject chatButton;
    private bool initialized;

    void Awake() {
        textList = GetComponent<UITextList>();

        chatButton = GameObject.Find("ChatButton");
        chatButtonSprite = chatButton.GetComponentInChildren<UISprite>().gameObject;
        initialized = false;
    }

    void Update () {
        if (!initialized) {
            initialized = true;

            // On the first frame only, the panel jumps to x -500, since the zero-second tween
            // applies at once.
            TweenPosition.Begin(gameObject, 0.0f, new Vector3(-500.0f, gameObject.transform.position.y, gameObject.transform.position.z));
        }
    }

    public void sendChat (string message) {
        textList.Add(PhotonNetwork.player.name + ": " + message);
        MultiplayerMGR.instance.sendChat(message);
    }

    public void getChat (string message) {
        chatButton.GetComponent<SlideChat>().StartFlashing();
        textList.Add(message);
    }

    public void HideChatView () {
        // BroadcastMessage reaches the parent and all of its descendants, so every HideChat
        // handler under it runs.
        transform.parent.BroadcastMessage("HideChat");
    }
}
