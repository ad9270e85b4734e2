/*
 * Each click shows the next tutorial page, tutorial2 to tutorial5 (4 and 5 from atlas2); the fifth
 * click loads MainMenu.
 */
using UnityEngine;

public class TutorialCycle : MonoBehaviour {

	public UIAtlas atlas1;
	public UIAtlas atlas2;
	public UISprite sprite;
	int clicks;

	void Start () {
		clicks = 1;
	}
	
	void Update () {

	}

	void OnClick () {
		clicks++;
		if(clicks >= 6){
			Application.LoadLevel("MainMenu");
		}else{
			if(clicks>3){
				sprite.atlas = atlas2;
			}
			sprite.spriteName = "tutorial"+clicks;
		}
	}
}
