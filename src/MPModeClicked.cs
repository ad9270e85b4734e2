using UnityEngine;

public class MPModeClicked : MonoBehaviour {

	public int mode;

	private UISprite bgSprite;

	// Use this for initialization
	void Start () {
		bgSprite = gameObject.GetComponentInChildren<UISprite>();
	}
	
	// Update is called once per frame
	void Update () {
		if(mode == MultiplayerMGR.instance.mode)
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
		MultiplayerMGR.instance.mode = mode;
		MultiplayerMGR.instance.sendModeAndLevel();
	}
}
