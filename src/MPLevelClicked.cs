/*
 * Level picker button. Each frame its sprite shows whether its level is the one selected on
 * MultiplayerMGR. A click selects the level and sends mode and level to every player.
 */
using UnityEngine;

public class MPLevelClicked : MonoBehaviour {

	public string level;

	private UISprite bgSprite;

	// Use this for initialization
	void Start () {
		bgSprite = gameObject.GetComponentInChildren<UISprite>();
	}
	
	// Update is called once per frame
	void Update () {
		if(level == MultiplayerMGR.instance.level)
		{
			bgSprite.spriteName = "button_blank";
		}
		else
		{
			bgSprite.spriteName = "button_deactivated_blank";
		}
	}

	void OnClick()
	{
		MultiplayerMGR.instance.level = level;
		MultiplayerMGR.instance.sendModeAndLevel();
	}
}
