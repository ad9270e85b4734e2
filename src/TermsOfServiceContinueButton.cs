/*
 * A click hides this button's parent object.
 */
using UnityEngine;

public class TermsOfServiceContinueButton : MonoBehaviour {
    private void OnClick() {
        NGUITools.SetActive(transform.parent.gameObject, false);
    }
}
