/*
 * Handedness toggle: a click stores this button's key as the "Lefthanded" int pref and redraws
 * both arrow buttons from it.
 */
using UnityEngine;

public class LeftSwitch : MonoBehaviour {

	public int key;
	UISprite leftSprite;
	UISprite rightSprite;

	void Start () {
		leftSprite = GameObject.Find("LeftControlButton").GetComponentInChildren<UISprite>();
		rightSprite = GameObject.Find("RightControlButton").GetComponentInChildren<UISprite>();

		SetSprite();
	}

	void OnClick(){
		PlayerPrefs.SetInt("Lefthanded",key);
		SetSprite();
	}

	void SetSprite(){
		// A stored 1 selects the left arrow and turns both arrows 180 degrees about Y; any other
		// value, including unset 0, selects the right one unrotated.
		if(PlayerPrefs.GetInt("Lefthanded") == 1){
			leftSprite.spriteName = "btn_arrow_selected"; leftSprite.transform.localRotation =  Quaternion.Euler( new Vector3(0,180,0) ); 
			rightSprite.spriteName = "btn_arrow"; rightSprite.transform.localRotation =  Quaternion.Euler( new Vector3(0,180,0) ); 
		}else{
			leftSprite.spriteName = "btn_arrow"; leftSprite.transform.localRotation =  Quaternion.Euler( new Vector3(0,0,0) ); 
			rightSprite.spriteName = "btn_arrow_selected"; rightSprite.transform.localRotation =  Quaternion.Euler( new Vector3(0,0,0) ); 
		}
	}
}
