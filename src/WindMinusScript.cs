/*
 * Lowers the custom wind speed by one step per click and shows the result in mph.
 */
using UnityEngine;

public class WindMinusScript : MonoBehaviour
{

    UILabel speedLabel;

    void Start()
    {
        speedLabel = GameObject.Find("SpeedLabel").GetComponent<UILabel>();
        speedLabel.text = "00 mph";
    }

    void OnClick()
    {
        if (LevelSettings.instance.customWindSpeed > 0)
        {
            // Each 0.01 step is 5 mph on the label, and Max stops it at 0; for example, 0.02
            // becomes 0.01 and shows "05 mph".
            LevelSettings.instance.customWindSpeed = Mathf.Max(0, LevelSettings.instance.customWindSpeed - .01f);
        }

        speedLabel.text = (LevelSettings.instance.customWindSpeed * 500).ToString("00") + " mph";
    }
}
