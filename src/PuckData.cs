/*
 * Holds one timestamped snapshot of puck physics state passed between networked clients.
 */
using UnityEngine;

//puck data
public class PuckData

{
    public Vector3 pos;
    public Vector3 velo;
    public Vector3 angleVelo;
    public Quaternion rotation;
    public float elapsedTime;
    public Vector3 forceToShootWith;
}
