/*
 * Marks this node in the editor with a green one-unit wire cube.
 */
using UnityEngine;

public class SnowHillNode : MonoBehaviour {

	void OnDrawGizmos()
	{        
		Gizmos.color = Color.green;
			Gizmos.DrawWireCube (transform.position, new Vector3 (1, 1, 1));
	}
}
