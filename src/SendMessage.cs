/*
 * Chat send button: it hides the chat view through the parent, sends the entry text through
 * ChatMGR when it is not empty, and clears the entry.
 */
using UnityEngine;

public class SendMessage : MonoBehaviour {

	private UILabel entryLabel;
	ChatMGR chatMGR;
	
	private void Start() {
		chatMGR = GameObject.Find("Chat").GetComponent<ChatMGR>();
		entryLabel = GameObject.Find("EntryLabel").GetComponent<UILabel>();
	}

	private void OnClick() {
		transform.parent.SendMessage("HideChatView");
		if(entryLabel.text.Length > 0) {
			chatMGR.sendChat(entryLabel.text);
		}
		entryLabel.text = "";
	}
}
