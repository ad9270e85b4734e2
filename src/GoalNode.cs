/*
 * Marks a candidate goal spot and lists the indices of its ice holes and its snow-hill anchor
 * objects, which other scripts read through GoalControl.currentGoalNode. In the editor it draws a
 * cube and lines to those holes and hills.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoalNode : MonoBehaviour {

	public List<int> holes = new List<int>();
	public List<GameObject> snowHills = new List<GameObject>();
	public Color gizMoColor = Color.red;
	
	void Awake() {
		for(int i = 0; i < holes.Count; i++) {
			// Converts the inspector's 1-based numbers to 0-based indices into LakeControl.pulls.
			// For example, 3 becomes 2.
			holes[i] = holes[i] - 1;
		}
	}
	
	public void OnDrawGizmos() {
		Gizmos.color = gizMoColor;
		Gizmos.DrawCube(transform.position, new Vector3(1, 1.5f, .5f));
	}
	
	public void OnDrawGizmosSelected() {
		Gizmos.color = gizMoColor;
		Transform holeTransform = transform.root.FindChild("prolevel1_frozen_lake/land/null");
		for(int i = 0; i < holes.Count; i++) {
			foreach(Transform child in holeTransform) {
				string childName = child.name;
				// This is a substring match, so hole 1 also matches any child whose name contains
				// "1", such as one containing "10".
				if(childName.Contains(holes[i].ToString())) {
					Vector3 t = child.position;
					t.y = 0;
					Gizmos.DrawSphere(t, .5f);
					Gizmos.DrawLine(t + new Vector3(0, 1, 0), transform.position + new Vector3(0, 1, 0));
				}
			}
		}
		
		foreach(GameObject o in snowHills) {
			Gizmos.DrawLine(o.transform.position + new Vector3(0, 1, 0), transform.position + new Vector3(0, 1, 0));
		}
	}
	
}
