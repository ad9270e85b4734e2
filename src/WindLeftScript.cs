/*
 * Selects leftward wind, stored as direction -1, and swaps the left and right arrow sprites to
 * show it; the right button mirrors this with 1.
 */
using UnityEngine;

public class WindLeftScript : MonoBehaviour
{

    UISprite leftSprite;
    UISprite rightSprite;

    void Start()
    {
        leftSprite = GameObject.Find("LeftWindButton").GetComponentInChildren<UISprite>();
        rightSprite = GameObject.Find("RightWindButton").GetComponentInChildren<UISprite>();
    }

    void OnClick()
    {
        // Clicking while the direction is already left changes nothing.
        if (LevelSettings.instance.customWindDir != -1)
        {
            LevelSettings.instance.customWindDir = -1;
            leftSprite.spriteName = "button_leftdirection_active@2x";

            rightSprite.spriteName = "button_rightdirection_inactive@2x";
        }


    }
}
