/*
 * Easy/pro control toggle: a click stores this button's key under the "Control" pref, then both
 * button sprites are redrawn from the stored value.
 */
using UnityEngine;

public class ControlSwitch : MonoBehaviour {

	public string key;
	UISprite easySprite;
	UISprite proSprite;

	void Start () {
		easySprite = GameObject.Find("EasyButton").GetComponentInChildren<UISprite>();
		proSprite = GameObject.Find("ProButton").GetComponentInChildren<UISprite>();

		SetSprite();
	}

	void OnClick(){
		PlayerPrefs.SetString("Control",key);
		SetSprite();
	}

	void SetSprite(){
		// Easy shows as selected by default, so an unset or unknown value looks like easy.
		easySprite.spriteName = "btn_selected"; proSprite.spriteName = "btn_unselected";
		if(PlayerPrefs.GetString("Control") == "easy"){
			easySprite.spriteName = "btn_selected"; proSprite.spriteName = "btn_unselected";
		}else if(PlayerPrefs.GetString("Control") == "pro" ){
			proSprite.spriteName = "btn_selected";  easySprite.spriteName = "btn_unselected"; 
		}
	}
}
