/*
 * Manages "Obstacle"-tagged objects around the net and the puck: placing, hiding and counting
 * them. On pro level 1, Bears and Fish are held back at Start and added to the active list at
 * stages 4 and 5. In multiplayer, Generate uses preset positions. Otherwise it spawns SnowHill
 * prefabs at the current goal node's hill anchors and places each obstacle by its name within
 * random ranges, hiding some of them by chance. A hidden obstacle sits at x and z -300, which both
 * Hide overloads set and ActiveObstacles checks.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObstacleControl : MonoBehaviour {

	private List<GameObject> obstacles;
	private List<GameObject> bears = new List<GameObject>();
	private List<GameObject> fish = new List<GameObject>();
	private List<GameObject> snowHills = new List<GameObject>();
	private Transform net;
	/// <summary>
	/// Zero means "not read yet". Generate fills it from the "Puck" object once.
	/// </summary>
	private Vector3 puckPosn = Vector3.zero;

	// Use this for initialization
	void Start () {
		net = GameObject.Find("Net").transform;
		obstacles = new List<GameObject>(GameObject.FindGameObjectsWithTag("Obstacle"));
		
		
		if(ProLevel.instance) {
			ProLevel.instance.StageIncreased += OnStageIncrease;
		}
		
		if(ProLevel.instance && ProLevel.instance.proLevelNumber == 1) {
			// Iterates backwards so RemoveAt does not shift items that have not been checked yet.
			for(int i = obstacles.Count - 1; i >= 0; i--) {
				if(obstacles[i].name == "Bear") {
					bears.Add(obstacles[i]);	
					obstacles.RemoveAt(i);
				}
				else if(obstacles[i].name == "Fish") {
					fish.Add(obstacles[i]);
					obstacles.RemoveAt(i);
				}
			}
		}
	}
	
	public void OnStageIncrease(int proLevel, int stage) {
		switch(proLevel) {
			case 1:
				if(stage == 4) {
					foreach(GameObject g in fish) {
						obstacles.Add(g);
					}
				} else if(stage == 5) {
					foreach(GameObject g in bears) {
						obstacles.Add(g);
					}
				}
				break;
				
		}
	}
	
	public void Generate() {
		if (puckPosn == Vector3.zero) {
			puckPosn = GameObject.Find("Puck").transform.position;
		}
		
		if(MultiplayerMGR.instance.inGame) {
			// The preset is indexed in obstacle-list order, so it needs at least obstacles.Count
			// entries.
			Vector3[] netPosns = LevelSettings.obstaclePosns[LevelSettings.settingNumber];
			for(int i = 0; i < obstacles.Count; i++) {
				GameObject o = obstacles[i];
				o.transform.position = netPosns[i];
				MoveGoalie mg = o.GetComponent<MoveGoalie>();
				if(mg) mg.start = true;
			}
		}
		else {
			if(ProLevel.instance) {
				foreach(GameObject hillNode in LevelSettings.instance.goalScript.currentGoalNode.snowHills) {
					// Each hill is parented to its anchor and recorded so ClearSnowHills can
					// destroy it.
					GameObject snowHill = (GameObject)GameObject.Instantiate(Resources.Load("SnowHill"), hillNode.transform.position, Quaternion.identity);
					snowHill.transform.parent = hillNode.transform;
					snowHills.Add(snowHill);
				}
			}
			
			// Between 1 and 5 fish, because the int overload excludes 6.
			int maxFish = Random.Range(1, 6);
			int fishCount = 0;
			foreach (GameObject o in obstacles) {
				if (o != null) {
					
					// Halfway between the puck and the net in x. The Buoy, Snowman and Bear cases
					// offset from here by up to 2 units toward the net's x.
					float xMid = (puckPosn.x + net.position.x)/2;
					
					switch(o.name) { //figure out obstacle positions

						case "SnowHill":

							o.transform.position = new Vector3(
								net.position.x + Random.Range(-0.2f, 0.2f),
								o.transform.position.y,
								Random.Range(net.position.z - 0.5f, net.position.z - 1.0f)
							);
							// Without custom settings, an obstacle stays visible only when the
							// roll is 0: 1 in 5 here, 1 in 3 for GoalieA and SnowmanA, 1 in 4 for
							// Buoy, and 1 in 2 for GoalieB, SnowmanB and Bear. With custom
							// settings, an obstacle is hidden only when it sits below y 0.
							if((Random.Range(0, 5) != 0 && !LevelSettings.instance.custom) || (LevelSettings.instance.custom && o.transform.position.y < 0)) {
								Hide(o);
							}
							break;

						case "GoalieA":

							o.transform.position = new Vector3(
								net.position.x + Random.Range(0.5f, 1.0f),
								o.transform.position.y,
								Random.Range(net.position.z - 1.0f, net.position.z - 2.0f)
							);
							if((Random.Range(0, 3) != 0 && !LevelSettings.instance.custom) || (LevelSettings.instance.custom && o.transform.position.y < 0)) {
								Hide(o);
							}
							MoveGoalie mg = o.GetComponent<MoveGoalie>();
							if(mg) mg.start = true;
							break;

						case "GoalieB":

							o.transform.position = new Vector3(
								net.position.x + Random.Range(-1.0f, -0.5f),
								o.transform.position.y,
								Random.Range(net.position.z - 3.0f, net.position.z - 5.0f)
							);
							if((Random.Range(0, 2) != 0 && !LevelSettings.instance.custom) || (LevelSettings.instance.custom && o.transform.position.y < 0)) {
								Hide(o);
							}
							MoveGoalie mg2 = o.GetComponent<MoveGoalie>();
							if(mg2) mg2.start = true;
							break;
						
						case "Buoy":
							o.transform.position = new Vector3(
								xMid + (xMid < net.position.x ? Random.Range(0, 2.0f) : -Random.Range(0, 2.0f)),
								o.transform.position.y,
								Random.Range(puckPosn.z + 20.0f, net.position.z - 20.0f)
							);
							if((Random.Range(0, 4) != 0 && !LevelSettings.instance.custom) || (LevelSettings.instance.custom && o.transform.position.y < 0)) {
								Hide(o);
							}
							break;

						case "SnowmanA":

							o.transform.position = new Vector3(
								xMid + (xMid < net.position.x ? Random.Range(0, 2.0f) : -Random.Range(0, 2.0f)),
								o.transform.position.y,
								Random.Range(puckPosn.z + 10.0f, puckPosn.z + 15.0f) 
							);
							if((Random.Range(0, 3) != 0 && !LevelSettings.instance.custom) || (LevelSettings.instance.custom && o.transform.position.y < 0)) {
								Hide(o);
							}
							break;

						case "SnowmanB":

							o.transform.position = new Vector3(
								xMid + (xMid < net.position.x ? Random.Range(0, 2.0f) : -Random.Range(0, 2.0f)),
								o.transform.position.y,
								Random.Range(puckPosn.z + 16.0f, puckPosn.z + 20.0f) 
							);
							if((Random.Range(0, 2) != 0 && !LevelSettings.instance.custom) || (LevelSettings.instance.custom && o.transform.position.y < 0)) {
								Hide(o);
							}
							break;

						case "Bear":

							o.transform.position = new Vector3(
								xMid + (xMid < net.position.x ? Random.Range(0, 2.0f) : -Random.Range(0, 2.0f)),
								o.transform.position.y,
								Random.Range(net.position.z - 1.0f, net.position.z - 3.0f)
							);
							if((Random.Range(0, 2) != 0 && !LevelSettings.instance.custom) || (LevelSettings.instance.custom && o.transform.position.y < 0)) {
								Hide(o);
							}
							break;

						case "Fish":
							// When the node has no holes or the quota is reached, continue skips
							// the rest of the placement for this fish.
							if(LevelSettings.instance.goalScript.currentGoalNode.holes.Count == 0 || fishCount >= maxFish) {
								Hide(o);
								continue;
							}
							
							int sx = 0;
							int sz = Random.Range(-1, 2);
							// Fans the fish out around the hole: counts 0 to 4 give x offsets 0,
							// +1, -1, +2, -2. The z offset is -1, 0 or 1.
							if(fishCount == 1)
								sx = 1;
							else if(fishCount == 2)
								sx = -1;
							else if(fishCount == 3)
								sx = 2;
							else if(fishCount == 4)
								sx = -2;
							// Varies the playback speed of the default clip so the fish do not
							// move in sync.
							o.GetComponent<Animation>()[o.GetComponent<Animation>().clip.name].speed = Random.Range(.7f, 1.3f);
							// Every fish is placed around the current node's first hole.
							Transform selectedHole = LevelSettings.instance.lakeScript.GetOpenedPullByIndex(0).transform;
							o.transform.position = new Vector3(selectedHole.position.x + sx, o.transform.position.y, selectedHole.position.z + sz);
							
							// Lets any WasMoved handler on the fish react. Without one, nothing
							// happens.
							o.SendMessage("WasMoved", SendMessageOptions.DontRequireReceiver);
							fishCount++;
							if(LevelSettings.instance.custom) {
								if(o.transform.position.y < 0) {
									Hide(o);
								}
							}
							break;
						
					}
				}
			}
		}
	}
	
	public static void Hide(GameObject o) {
		if(o.name.Contains("Goalie")) {
			// Goalies are parked through a near-zero-length TweenPosition, the mechanism
			// MoveGoalie moves them with, instead of by direct assignment.
			TweenPosition.Begin(o, .0000000001f, new Vector3(-300, o.transform.position.y, -300));
		} else {
			o.transform.position = new Vector3(-300, o.transform.position.y, -300);
		}
	}
	
	public void Hide() {
		foreach (GameObject o in obstacles) {
			Hide(o);
		}
	}
	
	public void ClearSnowHills() {
		foreach(GameObject snowHill in snowHills) {
			Destroy(snowHill);
		}
		
		// Clears the list after destroying the hills so the next Generate starts fresh.
		snowHills.Clear();
	}

	/// <summary>
	/// Returns the number of obstacles active in the scene.
	/// </summary>
	/// <returns>The obstacles.</returns>
	public int ActiveObstacles() {
		// When obstacles are turned off in LevelSettings, the count is 0 whatever the positions
		// are.
		if (!LevelSettings.instance.obstacles) return 0;
		int count = 0;
		foreach (GameObject o in obstacles) {
			if (o.transform.position.x != -300) count++; //if -300 this means the obstacle is hidden, so we don't count it
		}
		return count;
	}
}
