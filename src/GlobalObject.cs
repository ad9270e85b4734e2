/*
 * Marks its GameObject to survive scene loads, so it stays alive all session.
 */
using UnityEngine;

public class GlobalObject : MonoBehaviour  {

    void Awake () {
        DontDestroyOnLoad(gameObject);
    }
}
