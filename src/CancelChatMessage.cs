/*
 * Cancel button for chat entry: it asks its parent to hide the chat view, then clears the typed
 * text.
 */
using UnityEngine;

public class CancelChatMessage : MonoBehaviour {

    private UILabel entryLabel;
    private ChatMGR chatMGR;

    void Start() {
        chatMGR = GameObject.Find("Chat").GetComponent<ChatMGR>();
        entryLabel = GameObject.Find("EntryLabel").GetComponent<UILabel>();
    }

    void OnClick () {
        transform.parent.SendMessage("HideChatView");
        entryLabel.text = string.Empty;
    }
}
