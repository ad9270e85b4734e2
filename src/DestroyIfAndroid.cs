/*
 * Removes its own GameObject in Awake, with no condition checked.
 */
using UnityEngine;

public class DestroyIfAndroid : MonoBehaviour {
    void Awake () {
        Destroy(gameObject);
    }

}
