/*
 * Model side toggle: a click stores this button's key as the "LeftModel" int pref and redraws both
 * arrow buttons from it.
 */
using UnityEngine;

public class ModelSwitch : MonoBehaviour {

	public int key;
	UISprite leftSprite;
	UISprite rightSprite;

	void Start () {
		leftSprite = GameObject.Find("LeftModelButton").GetComponentInChildren<UISprite>();
		rightSprite = GameObject.Find("RightModelButton").GetComponentInChildren<UISprite>();

		SetSprite();
	}

	void OnClick(){
		PlayerPrefs.SetInt("LeftModel",key);
		SetSprite();
	}

	void SetSprite(){
		// Only 1 (left selected, both arrows turned 180 degrees about Y) and 0 (right selected,
		// unrotated) change the sprites; other stored values leave them as they are.
		if(PlayerPrefs.GetInt("LeftModel") == 1){
			leftSprite.spriteName = "btn_arrow_selected"; leftSprite.transform.localRotation =  Quaternion.Euler( new Vector3(0,180,0) ); 
			rightSprite.spriteName = "btn_arrow"; rightSprite.transform.localRotation =  Quaternion.Euler( new Vector3(0,180,0) ); 
		}else if(PlayerPrefs.GetInt("LeftModel") == 0){
			leftSprite.spriteName = "btn_arrow"; leftSprite.transform.localRotation =  Quaternion.Euler( new Vector3(0,0,0) ); 
			rightSprite.spriteName = "btn_arrow_selected"; rightSprite.transform.localRotation =  Quaternion.Euler( new Vector3(0,0,0) ); 
		}
	}
}
