/*
 * In Awake, destroys any UIPanel component on the same object.
 */
using UnityEngine;

public class UIPanelRemover : MonoBehaviour {

    void Awake () {
        UIPanel panel = GetComponent<UIPanel>();
        if (panel) {
            Destroy(panel);
        }
    }
}
