/*
 * Looks up the Advertisement on its parent in Start; a click hides that ad.
 */
using UnityEngine;

public class AdContinueClick : MonoBehaviour {

    Advertisement advertisement;

    void Start () {
        advertisement = transform.parent.gameObject.GetComponent<Advertisement>();
    }

    void OnClick () {
        advertisement.HideAd();
    }
}
