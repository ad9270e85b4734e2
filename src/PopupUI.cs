/*
 * A reusable popup with a title, a message and up to three buttons. SetTitleMessageAndButtons
 * fills it in and hides each button whose text is null. Pressing a button sends the matching
 * message to the target object, with this popup as the argument, and then destroys the popup. The
 * static show flag is true from Start until HidePopup runs.
 */
using UnityEngine;

public class PopupUI : MonoBehaviour {
    public UIButton ButtonLeftUI;
    public UIButton ButtonRightUI;
    public UIButton ButtonMiddleUI;
    public UILabel Title;
    public UILabel Message;

    /// <summary>
    /// Copied from popupTag so a target that receives several popups can tell them apart.
    /// </summary>
    public int tag;

    private GameObject target;
	
    /// <summary>
    /// Shared by every popup instance.
    /// </summary>
    public static bool show = false;

    void Start () {
        show = true;
    }    
	
    void ShowPopup() {

    }
	
    public void SetTitleMessageAndButtons(string title, string message, string leftButtonText, string rightButtonText, string middleButtonText, GameObject popupTarget, int popupTag) {
        Title.text = title;
        Message.text = message;
        tag = popupTag;
        target = popupTarget;
        if (leftButtonText == null) {
            ButtonLeftUI.gameObject.SetActiveRecursively(false);
        } else {
            ButtonLeftUI.GetComponentInChildren<UILabel>().text = leftButtonText;     
        }
        
        if (rightButtonText == null) {
            ButtonRightUI.gameObject.SetActiveRecursively(false);
        } else {
            ButtonRightUI.GetComponentInChildren<UILabel>().text = rightButtonText;     
        }
        
        if (middleButtonText == null) {
            ButtonMiddleUI.gameObject.SetActiveRecursively(false);
        } else {
            ButtonMiddleUI.GetComponentInChildren<UILabel>().text = middleButtonText;     
        }

        ShowPopup();
    }
	
    public void HidePopup() {
        show = false;
        Destroy(gameObject);
    }
	
    public void ButtonLeft () {
        if (target != null) {
            // DontRequireReceiver lets a target without a ButtonLeft method ignore the press. A
            // null target just closes the popup.
            target.SendMessage("ButtonLeft", this, SendMessageOptions.DontRequireReceiver);
        }
        HidePopup();
    }
	
    public void ButtonRight () {
        if (target != null) {
            target.SendMessage("ButtonRight", this, SendMessageOptions.DontRequireReceiver);
        } 
        HidePopup();
    }
    public void ButtonMiddle () {
        if (target != null) {
            target.SendMessage("ButtonMiddle", this, SendMessageOptions.DontRequireReceiver);
        } 
        HidePopup();
    }
}
