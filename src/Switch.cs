/*
 * On/off toggle for the int pref named by key: 1 shows the right toggle, anything else (unset is
 * 0) the left; clicks flip between 0 and 1.
 */
using UnityEngine;

public class Switch : MonoBehaviour {

	public string key;
	UISprite sprite;
	// Use this for initialization
	void Start () {
		sprite = GetComponentInChildren<UISprite>();
		sprite.spriteName = PlayerPrefs.GetInt(key) == 1 ? "btn_toggleright_selected" : "btn_toggleleft_selected";
	}
	
	void OnClick () {
		if(PlayerPrefs.GetInt(key) == 1){
			PlayerPrefs.SetInt(key,0);
			sprite.spriteName = "btn_toggleleft_selected";
		}else{
			PlayerPrefs.SetInt(key,1);
			sprite.spriteName = "btn_toggleright_selected";
		}
	}
}
