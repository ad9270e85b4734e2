/*
 * Draws a blue sphere gizmo of radius 1 at this object's position flattened to y = 0.
 */
using UnityEngine;

public class Pull : MonoBehaviour 
{
    public void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Vector3 pos = transform.position;
        pos.y = 0f;
        Gizmos.DrawSphere(pos, 1f);
    }
}
