/*
 * Destroys the object tagged IAPStore when this button is clicked.
 */
using UnityEngine;

public class CloseIAPStoreButton : MonoBehaviour {

    // Use this for initialization
    void Start () {
	}
    void OnClick () {
        Destroy(GameObject.FindGameObjectWithTag("IAPStore"));
    }
}
