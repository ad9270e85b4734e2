/*
 * Button that toggles the Control preference between easy and pro on each click, labelling itself
 * Default for easy and Classic for pro. Any other stored value, including none, switches to easy.
 */
using UnityEngine;

public class SchemeSwitcher : MonoBehaviour {

    private UILabel label;
    // Use this for initialization
    void Start () {
        label = GetComponentInChildren<UILabel>();
        SetSprite();
    }
    
    void OnClick() {
        if(PlayerPrefs.GetString("Control") == "easy") {
            PlayerPrefs.SetString("Control","pro");
        } else {
            PlayerPrefs.SetString("Control","easy");
        }
        SetSprite();
    }
    
    private void SetSprite () {
        if(PlayerPrefs.GetString("Control") == "easy") {
            label.text = "Default";
        } else if(PlayerPrefs.GetString("Control") == "pro") {
            label.text = "Classic";
        }
    }
}
