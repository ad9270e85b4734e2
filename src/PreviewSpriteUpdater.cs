using UnityEngine;

/// <summary>
/// Updates the displayed sprite to show the current level's preview image
/// </summary>
public class PreviewSpriteUpdater : MonoBehaviour
{
	UISprite previewSprite;
	
	void Start()
	{
		previewSprite = gameObject.GetComponentInChildren<UISprite>();
	}
	
	void Update()
	{
		previewSprite.spriteName = "Previewimg_multiplayer_" + MultiplayerMGR.instance.level.Replace("Level", "");
	}
}
