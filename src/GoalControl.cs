/*
 * Places a goal object either on "GoalNode"-tagged spots or at a random offset from where the puck
 * starts, hides it by parking it far off at x and z -300, and plays its model animations. Start
 * picks node mode only when the pro level is number 1. Update records the puck's starting
 * position, so RandomMove and Move use a zero origin until Update has run. The static GetGoal
 * scans every "Goal"-tagged object and returns the first one that is not hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoalControl : MonoBehaviour {
	
	/// <summary>
	/// Set only in Start, and only when a ProLevel instance exists with level number 1. It selects
	/// node-based placement in RandomMove.
	/// </summary>
	private bool spawnOnNodes;
	private Animation modelAnimation;
	private GameObject[] goalNodes;
	[HideInInspector]
	public GoalNode currentGoalNode;
	/// <summary>
	/// Refilled on every GetGoal call.
	/// </summary>
	public static GameObject[] goals;
	
	public float minDistance = 10;
	public float maxDistance = 30;
	public float horizontalVariability = 5;
	private bool hidden = true;
	/// <summary>
	/// Vector3.zero means "not captured yet". Update keeps rereading the puck until this is
	/// non-zero.
	/// </summary>
	private Vector3 initPosn = Vector3.zero;
	
	// Use this for initialization
	void Start () {
		modelAnimation = GetComponentInChildren<Animation>();
		modelAnimation.Stop();
		
		// Limits the "goal_scored" clip to these three buoy bones, so it can blend with other
		// clips on the rest of the model.
		if (modelAnimation["goal_scored"] != null) {
			modelAnimation["goal_scored"].AddMixingTransform(modelAnimation.transform.Find("buoy/Bone002"));
			modelAnimation["goal_scored"].AddMixingTransform(modelAnimation.transform.Find("buoy/Bone003"));
			modelAnimation["goal_scored"].AddMixingTransform(modelAnimation.transform.Find("buoy/Bone004"));	
		}
		
		if(ProLevel.instance && ProLevel.instance.proLevelNumber == 1) {
			spawnOnNodes = true;
		}
		
		if(spawnOnNodes) goalNodes = GameObject.FindGameObjectsWithTag("GoalNode");
	}
	
	void Update() {
		if (initPosn == Vector3.zero) {
			initPosn = GameObject.FindGameObjectWithTag("Puck").transform.position;
		}
	}
	
	public void RandomMove() {
		hidden = false;
		
		if(spawnOnNodes) {
			List<GameObject> nodes = new List<GameObject>();
			
			foreach(GameObject node in goalNodes) {
				// Only the z distance from the puck start is tested. With the defaults 10 and 30
				// and initPosn.z = 0, a node at z 25 qualifies and a node at z 5 does not.
				float z = Mathf.Abs(node.transform.position.z - initPosn.z);
				if(z <= maxDistance && z >= minDistance) {
					nodes.Add(node);
				}
			}
			
			// The int overload excludes the upper bound, so the index falls in 0..Count-1.
			int index = Random.Range(0, nodes.Count);
			currentGoalNode = nodes[index].GetComponent<GoalNode>();
			// Takes x and z from the node and keeps the goal's own height.
			transform.position = new Vector3(currentGoalNode.transform.position.x, transform.position.y, currentGoalNode.transform.position.z);
		}
		else {
			// With initPosn (0, y, 0) and the defaults, x falls in [-5, 5] and z in [10, 30].
			transform.position = new Vector3(
				initPosn.x + Random.Range(-horizontalVariability, horizontalVariability), //slightly side move the goal
				transform.position.y,
				initPosn.z + Random.Range(minDistance, maxDistance)
			);
		}
	}
		
	public void Move(int x, int z) {
		hidden = false;
		
		// The offsets are relative to the puck's start, not world coordinates.
		transform.position = new Vector3(initPosn.x + x, transform.position.y, initPosn.z + z);
	}

	public void Hide() {
		hidden = true;
		// The hidden flag is what makes GetGoal skip this goal.
		transform.position = new Vector3(-300, transform.position.y, -300);
	}
	
	public void Animate() {
		if (modelAnimation["Take 001"] != null) {
			modelAnimation.Play("Take 001");
		}
	}
	
	/// <summary>
	/// Returns the currently-visible goal.
	/// </summary>
	/// <returns>The goal.</returns>
	public static GameObject GetGoal() {
		goals = GameObject.FindGameObjectsWithTag("Goal");
		foreach (GameObject goal in goals) {
			GoalControl gc = goal.GetComponent<GoalControl>();
			if (!gc.hidden) return goal;
		}
		return null;
	}

}
