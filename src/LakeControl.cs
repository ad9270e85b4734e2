/*
 * Animates ice-hole objects (pulls) sinking and turns on their matching collision meshes for the
 * current goal node. Pulls are gathered from this transform's children only when pro level 1
 * reaches stage 3; until then RevealHolesInFrontOfNet does nothing. Each reveal snaps the previous
 * holes back to their recorded heights and disables their colliders before new drop coroutines
 * start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LakeControl : MonoBehaviour {
	
	public List<GameObject> pulls = new List<GameObject>(); //the "hole" in the ice
	/// <summary>
	/// Filled in step with pulls. CloseHoleInstantly restores from it using the same index.
	/// </summary>
	private List<float> initialYPositions = new List<float>();
	private float dropDepth = 1000; //drop 1000 points down instead of setting y to -1000, which could cause the hole to drop down in the wrong spot
	/// <summary>
	/// About 0.002 seconds between drop steps.
	/// </summary>
	private float waitBetweenDrops = 2f/1000;
	
	private List<int> currentlyDroppedPulls = new List<int>(); //Pulls that are currently being dropped, so we can close them instantly if another one is activated
	private List<int> holesBeingAnimated = new List<int>(); //holes still being dropped
	private List<GameObject> holeCollisions;
	private float initialDropSpeed = .6f;
	
    void Awake() {
		// Assigns the tag if it is missing, so tag lookups can find this object.
		if (gameObject.tag != "LakeControl") {
	      Debug.Log("LakeControl gameObject does not have LakeControl tag. Assigning tag now.");	
		  gameObject.tag = "LakeControl";		
        }
    }

    void Start() {
		
		if(ProLevel.instance) {
			ProLevel.instance.StageIncreased += OnStageIncrease;
		}
		
		// Sorted by name and indexed with the same hole number as pulls.
		holeCollisions = new List<GameObject>(GameObject.FindGameObjectsWithTag("HoleCollision").OrderBy(go => go.name).ToArray());
    }
	
	public GameObject GetOpenedPullByIndex(int index)
	{
		// The hole numbers have already been made 0-based by GoalNode.Awake.
		return pulls[LevelSettings.instance.goalScript.currentGoalNode.holes[index]];
	}
	
	public void OnStageIncrease(int proLevel, int stage) {
		switch(proLevel) {
			case 1: 
				if(stage == 3) {
					foreach(Transform pull in transform) {
						pulls.Add(pull.gameObject);
						initialYPositions.Add(pull.position.y);
					}
				}
				break;
		}
	}
	
	public void RevealHolesInFrontOfNet() {
		if(pulls.Count > 0) {
			// Stops every RevealHole started by name on this behaviour, so no hole keeps sinking
			// after it has been reset.
			StopCoroutine("RevealHole");
			foreach(int i in currentlyDroppedPulls) {
				CloseHoleInstantly(i);
			}
			currentlyDroppedPulls.Clear();
			
			foreach(int index in LevelSettings.instance.goalScript.currentGoalNode.holes) {
				currentlyDroppedPulls.Add(index);
				StartCoroutine("RevealHole", index);
			}
		}
	}
	
	IEnumerator RevealHole(int holeNumber) {
		GameObject hole = pulls[holeNumber];
		holesBeingAnimated.Add(holeNumber);
		
		holeCollisions[holeNumber].GetComponent<MeshCollider>().enabled = true;

		float amountDropped = 0;
		float exponentialModifier = .001f;
		float dropSpeed = initialDropSpeed;
		// The step adds the speed from before it is raised, but the hole moves by the raised
		// speed. On the first step, amountDropped += 0.6, the modifier becomes 0.003, and the hole
		// drops 0.6 × 1.003 = 0.6018. The speed grows geometrically from there.
		while(amountDropped < dropDepth) {
			amountDropped += dropSpeed;

			exponentialModifier += .002f;
			dropSpeed *= 1 + exponentialModifier;
			// Moves relative to the current y, so the hole sinks straight down from wherever it
			// sits.
			hole.transform.position = new Vector3(hole.transform.position.x, hole.transform.position.y - dropSpeed, hole.transform.position.z);
			yield return new WaitForSeconds(waitBetweenDrops);
		}
		
		holesBeingAnimated.Remove(holeNumber);
	}
	
	void CloseHoleInstantly(int holeNumber) {
		GameObject currentHole = pulls[holeNumber];
		currentHole.transform.position = new Vector3(currentHole.transform.position.x, initialYPositions[holeNumber], currentHole.transform.position.z);
		
		holeCollisions[holeNumber].GetComponent<MeshCollider>().enabled = false;
	}
}
