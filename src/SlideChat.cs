/*
 * Chat toggle button, shown only while in a game: a click slides the Chat panel between two x
 * positions over one second, and other code can hide the panel or make the button flash.
 */
using UnityEngine;
using System.Collections;

public class SlideChat : MonoBehaviour {
	
	GameObject chatButtonSprite;
	ChatMGR chatMGR;
	bool onScreen = false;
	TweenColor tc; 
	UIButton bttn;

	void Start () {
		onScreen = false;
		bttn = GetComponent<UIButton>();
		tc = GetComponent<TweenColor>();
		chatButtonSprite = GetComponentInChildren<UISprite>().gameObject;
		chatMGR = GameObject.Find("Chat").GetComponent<ChatMGR>();

		NGUITools.SetActive(gameObject, MultiplayerMGR.instance.inGame);
		StopFlashing();
	}
	
	void Update () {

	}

	void OnClick () {
		if (NetworkGameOverManager.show)
			return;

		// The collider stays off for the tween's 1 second so a second click can't start a new
		// slide midway.
		GetComponent<BoxCollider>().enabled=false;
		// x -500 is the position HideChat also uses for hiding; -1150 is used when opening.
		TweenPosition.Begin(chatMGR.gameObject,1f, new Vector3(onScreen ? -500f : -1150f, chatMGR.gameObject.transform.localPosition.y, chatMGR.gameObject.transform.localPosition.z) );
		StopFlashing();
		onScreen = !onScreen;
		StartCoroutine( timeAndEnable(1f) );
	}

	IEnumerator timeAndEnable(float seconds) {
		yield return new WaitForSeconds(seconds);
		GetComponent<BoxCollider>().enabled=true;
	}

	public void HideChat() {
		Debug.Log("Hiding Chat");
		GameObject chat = GameObject.Find("Chat");
		// Looks up Chat again and does nothing if it is gone.
		chatMGR = chat != null ? chat.GetComponent<ChatMGR>() : null;
		if (chatMGR != null) {
			TweenPosition.Begin(chatMGR.gameObject, 1f, new Vector3(-500f, chatMGR.gameObject.transform.localPosition.y, chatMGR.gameObject.transform.localPosition.z));
			StopFlashing();
			onScreen = false;
		}
	}

	public void StartFlashing(){
		tc.enabled = true;
	}

	public void StopFlashing(){
		tc.enabled = false;
		bttn.UpdateColor( true , true );
	}
}
