/*
 * Raises the custom wind speed by one step per click and shows the result in mph.
 */
using UnityEngine;

public class WindPlusScript : MonoBehaviour
{

    UILabel speedLabel;

    void Start()
    {
        speedLabel = GameObject.Find("SpeedLabel").GetComponent<UILabel>();
    }

    void OnClick()
    {
        // A direction of 0 is changed to -1, the left direction, before any speed is added.
        if (LevelSettings.instance.customWindDir == 0)
        {
            LevelSettings.instance.customWindDir = -1;
        }
        // Adds a step only while the shown value is below 100 mph; each 0.01 step adds 5 mph.
        if (LevelSettings.instance.customWindSpeed * 500 < 100)
        {
            LevelSettings.instance.customWindSpeed += .01f;
        }
        speedLabel.text = (LevelSettings.instance.customWindSpeed * 500).ToString("00") + " mph";
    }
}
