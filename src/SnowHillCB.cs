/*
 * Keeps the snow hill checkbox in step with the custom level settings every frame, and on click
 * toggles ConfirmConfig.snowhill.
 */
using UnityEngine;

public class SnowHillCB : MonoBehaviour
{
    private UISprite buttonSprite;
    private UISprite checkSprite;

    bool activeBox;
    bool usable;

    ConfirmConfig confirmConfig;

    void Start()
    {
        confirmConfig = GameObject.Find("ConfirmButton").GetComponent<ConfirmConfig>();
        UISprite[] sprites = GameObject.Find("SnowHillCheckbox").GetComponentsInChildren<UISprite>();
        // Depends on the background sprite coming first and the check mark second among the
        // checkbox's child sprites.
        buttonSprite = sprites[0];
        checkSprite = sprites[1];

        // Checked only once, so without a SnowHill object in the scene the box stays inactive for
        // the whole session.
        usable = GameObject.Find("SnowHill") != null;
    }

    void Update()
    {
        if (usable)
        {
            // The box is enabled only at a custom distance of 10 or more; at 9 it goes inactive
            // and clears any earlier snow hill choice.
            if (LevelSettings.instance.customDistance >= 10)
            {
                activeBox = true;
            }
            else
            {
                activeBox = false;
            }

        }
        else
        {
            activeBox = false;
        }

        if (activeBox)
        {
            buttonSprite.spriteName = "checkbox_active@2x";

            if (confirmConfig.snowhill)
            {
                NGUITools.SetActive(checkSprite.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(checkSprite.gameObject, false);
            }
        }
        else
        {
            NGUITools.SetActive(checkSprite.gameObject, false);
            buttonSprite.spriteName = "checkbox_inactive@2x";
            confirmConfig.snowhill = false;
        }
    }

    void OnClick()
    {
        if (activeBox)
        {
            confirmConfig.snowhill = !confirmConfig.snowhill;
        }
    }
}
