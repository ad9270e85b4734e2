/*
 * Spawns the global and setup prefabs only when no object tagged GlobalObject exists yet, then
 * destroys this spawner either way.
 */
using UnityEngine;

public class GlobalObjectSpawer : MonoBehaviour {
    public GameObject globalObject;
    public GameObject setupObject;

    void Awake () {
        GameObject go = GameObject.FindGameObjectWithTag("GlobalObject");
        if (go == null) {
            Instantiate(globalObject);
            Instantiate(setupObject);
        }
        Destroy(gameObject);
    }
}
