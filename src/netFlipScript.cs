/*
 * Toggles the custom goal between can and net on click, and the button sprite names the type now
 * chosen.
 */
using UnityEngine;

public class netFlipScript : MonoBehaviour
{

    UISprite buttonSprite;
    bool usable;

    void Start()
    {
        buttonSprite = GameObject.Find("NetButton").GetComponentInChildren<UISprite>();
        // The toggle works only if a Can object existed at start; otherwise clicks do nothing and
        // customCan is left unchanged.
        usable = GameObject.Find("Can") != null;
    }

    void OnClick()
    {
        if (usable)
        {
            if (LevelSettings.instance.customCan)
            {
                LevelSettings.instance.customCan = false;
                buttonSprite.spriteName = "button_goaltype_net@2x";

            }
            else
            {
                LevelSettings.instance.customCan = true;
                buttonSprite.spriteName = "button_goaltype_can@2x";
            }
        }
    }
}
