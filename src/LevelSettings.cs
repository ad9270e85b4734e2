/*
 * Sets up each turn's goal, wind and obstacles. In multiplayer, load pre-generates 50 goal
 * positions, winds and obstacle layouts into static arrays. getDataString packs them into text and
 * loadFromString rebuilds them, so both players get the same sequence, which reset then walks by
 * settingNumber. Outside multiplayer, reset picks the goal and wind at random or from the custom
 * fields. ProLevel stage events for pro level 1 raise wind, distance and difficulty during play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;
using Random = UnityEngine.Random;

public class LevelSettings : MonoBehaviour {
	
	/// <summary>
	/// Set in Start to the most recently started instance. PowerupManager writes wind through it.
	/// </summary>
	public static LevelSettings instance;
	public Vector3 wind;
	public float maxWind;
	public bool basket;
	public bool obstacles;
	public bool custom;
	public int customDistance;
	public int customPlacement;
	public int customWindDir;
	public float customWindSpeed;
	public bool customCan;
	public bool shouldGenerate;
	
	public GoalControl netScript;
	public GoalControl canScript;
	public GoalControl goalScript;
	public ObstacleControl obstacleScript;
	public LakeControl lakeScript; 
	
	private static Vector3[] goalPosns;
	private static float[] winds;
	private static float[] verticalWinds;
	public static Vector3[][] obstaclePosns;
	
	public static int settingNumber;
	private static int turnCount;
	private GameObject ice;
	
	
	/// <summary>
	/// Net and Obstacle Generator must exist in the scene, while Can may be absent. Stage events
	/// are subscribed only when a ProLevel exists.
	/// </summary>
	void Start () {
		instance = this;
		ice = GameObject.FindGameObjectWithTag("Ground");
		netScript = GameObject.Find("Net").GetComponent<GoalControl>();
		GameObject canObject = GameObject.Find("Can");
		if(canObject)
			canScript = canObject.GetComponent<GoalControl>();
		obstacleScript = GameObject.Find("Obstacle Generator").GetComponent<ObstacleControl>();
		customDistance = 20;
		
		if( ProLevel.instance )
			ProLevel.instance.StageIncreased += OnStageIncrease;
		
		if( ProLevel.instance && ProLevel.instance.proLevelNumber == 1 )
			lakeScript = GameObject.FindGameObjectWithTag("LakeControl").GetComponent<LakeControl>();
	}
	
	/// <summary>
	/// Only pro level 1 is handled. Stages without a branch, such as 4 or 7, change nothing.
	/// Changes build on each other, and goalScript must already have been set by reset.
	/// </summary>
	public void OnStageIncrease(int proLevel, int stage)
	{
		switch (proLevel) {
			case 1:
				if(stage == 2) {//snow hill
					maxWind = 0.04f;
					goalScript.minDistance = 10;
					goalScript.maxDistance = 25;
				} else if(stage == 3) {//snow hill
					goalScript.minDistance = 30;
					goalScript.maxDistance = 40;
				} else if(stage == 5) {//snow storm
					Snow();
				} else if(stage == 6) {//snowbanks & basket
					maxWind = 0.06f;
					goalScript.minDistance = 40;
					goalScript.maxDistance = 60;
					basket = true;
				} else if(stage == 10) {//maximum snow hill
					maxWind = 0.11f;
				}
				break;
		}
	}
	
	public void Snow()
	{
		Instantiate(Resources.Load("Weather/Heavy Snow") as GameObject);
	}
	
	public IEnumerator reset() {
		// Pro level 1 re-enables the ground collider and removes the previous turn's snow hills
		// before new ones are placed.
		if( ProLevel.instance && ProLevel.instance.proLevelNumber == 1 )
		{
			ice.GetComponent<Collider>().enabled = true;
			obstacleScript.ClearSnowHills();
		}
		
		if (MultiplayerMGR.instance.inGame) {
			if(basket) {
				canScript.Hide();
			}
			netScript.Hide();
			// Uses the shared pre-generated setting so both players see the same goal, then
			// advances the index, wrapping from 49 back to 0.
			Vector3 posn = goalPosns[settingNumber];
			// For example, with basket on, a z of -62.6 rounds to -63, which is not a multiple of
			// 8, so the net is used. A z of -64 gives the can.
			goalScript = basket && Mathf.RoundToInt(posn.z)%8 == 0 ? canScript : netScript;//Generate the "can" for a round multiple of 8 meters
			goalScript.transform.position = posn;
			wind.x = winds[settingNumber];
			// Obstacles are generated only in front of the net. When the can is the goal, they are
			// hidden.
			if(obstacles) {
				if(goalScript == netScript) {
					if( ProLevel.instance && ProLevel.instance.proLevelNumber == 1 )
						lakeScript.RevealHolesInFrontOfNet();
					obstacleScript.Generate();
				} else {
					obstacleScript.Hide();
				}
			}
			turnCount++;
			settingNumber++;
			if(settingNumber >= goalPosns.Length)
				settingNumber = 0;
		} else {
			if(basket) {
				netScript.Hide();
				canScript.Hide();
				// The integer Range(0,8) returns 0 to 7, so the can is picked with a 1-in-8
				// chance.
				goalScript = UnityEngine.Random.Range(0,8) > 0 ? netScript : canScript; 
			} else {
				goalScript = netScript;
			}
			if(custom) {
				if(customCan) {
					if(netScript)
						netScript.Hide();
				} else {
					if(canScript)
						canScript.Hide();
				}
				goalScript = customCan ? canScript : netScript;
				goalScript.Move(customPlacement,customDistance);
				
				// Obstacles are generated once per custom setup. Clearing shouldGenerate makes
				// later resets keep that layout.
				if(shouldGenerate) {
					shouldGenerate = false;
					if( ProLevel.instance && ProLevel.instance.proLevelNumber == 1 )
						lakeScript.RevealHolesInFrontOfNet();
					obstacleScript.Generate();
				}
				// A direction of 0 is treated as -1, so wind still blows. For example, direction 0
				// with speed 0.05 gives wind.x of -0.05.
				if(customWindDir == 0)
					customWindDir = -1;
				wind.x = customWindDir * customWindSpeed;
			} else {
				goalScript.RandomMove();
				if(obstacles) {
					if(goalScript == netScript) {
						if( ProLevel.instance && ProLevel.instance.proLevelNumber == 1 )
							lakeScript.RevealHolesInFrontOfNet();
						obstacleScript.Generate();
					} else {
						obstacleScript.Hide();
					}
				}
				// Each axis gets its own random sign and a magnitude from 0 to maxWind. With
				// maxWind at 0, the previous wind stays.
				if(maxWind > 0) {
					int direction = Random.Range(0,2) == 1 ? -1 : 1;
					wind.x = direction * UnityEngine.Random.Range(0, maxWind);
					int direction2 = Random.Range(0,2) == 1 ? -1 : 1;
					wind.y = direction2 * Random.Range(0, maxWind);
				}
			}
		}
		yield return null;
	}
	
	/// <summary>
	/// MultiplayerMGR.instance must exist, and its level picks the ranges. An unknown level leaves
	/// every offset at 0 with no obstacles, so each goal sits exactly at the opposite goal's x and
	/// z.
	/// </summary>
	public static void load() {
		settingNumber = MultiplayerMGR.instance.host ? 0 : 0;
		turnCount = 0;
		goalPosns = new Vector3[50];
		winds = new float[50];
		verticalWinds = new float[50];
		obstaclePosns = new Vector3[50][];
		float xOffSet = 0;
		float xMaxGoalOffSet = 0;
		float zMinGoalOffSet = 0;
		float zMaxGoalOffSet = 0;
		string[] obstaclesInLevel = new string[]{};
		float oppositeGoalX = -98.0947f;
		float oppositeGoalZ = -70.60333f;
		switch(MultiplayerMGR.instance.level) {
		case "Level1":
			xMaxGoalOffSet = 5;
			zMinGoalOffSet = 10;
			zMaxGoalOffSet = 30;
			xOffSet = 0;
			obstaclesInLevel = new string[]{};
			break;
		case "Level2":
			xMaxGoalOffSet = 5;
			zMinGoalOffSet = 15;
			zMaxGoalOffSet = 35;
			xOffSet = 0f;
			obstaclesInLevel = new string[]{};
			break;
		case "Level3":
			xMaxGoalOffSet = 5;
			zMinGoalOffSet = 15;
			zMaxGoalOffSet = 38;
			obstaclesInLevel = new string[]{"GoalieA", "SnowHill", "SnowmanA"};
			break;
		case "Level4":
			xMaxGoalOffSet = 5;
			zMinGoalOffSet = 25;
			zMaxGoalOffSet = 60;
			xOffSet = .05f;
			obstaclesInLevel = new string[]{"Buoy"};
			break;
		case "Level5":
			xMaxGoalOffSet = 4;
			zMinGoalOffSet = 20;
			zMaxGoalOffSet = 60;
			xOffSet = .14f;
			obstaclesInLevel = new string[]{"GoalieA", "GoalieB", "SnowHill", "SnowmanA", "SnowmanB"};
			break;
		case "ProLevel1":
			xMaxGoalOffSet = 4;
			zMinGoalOffSet = 10;
			zMaxGoalOffSet = 25;
			xOffSet = 0;
			obstaclesInLevel = new string[]{"Bear", "Fish"};
			break;
		}
		// Sorting alphabetically fixes the order of entries in every layout, for example GoalieA,
		// SnowHill, SnowmanA for Level3.
		Array.Sort(obstaclesInLevel, (a, b) => a.CompareTo(b));
		for(int i = 0; i < 50; i++) {
			Vector3[] currentObstacles = new Vector3[obstaclesInLevel.Length];
			// Goal x varies by up to xMaxGoalOffSet on either side of the opposite goal. Goal z
			// lies zMin to zMax beyond it, so for Level1 it falls between about -60.6 and -40.6.
			Vector3 goalPosn = new Vector3(oppositeGoalX + UnityEngine.Random.Range(-xMaxGoalOffSet, xMaxGoalOffSet), 0.1911247f, oppositeGoalZ + Random.Range(zMinGoalOffSet, zMaxGoalOffSet));
			goalPosns[i] = goalPosn;
			// There is one random sign per setting. Wind magnitude ranges from 0 to xOffSet, so
			// levels with xOffSet 0 have no wind.
			int direction = Random.Range(0,2) == 1 ? -1 : 1;
			float wind = direction * Random.Range(0, xOffSet);
			winds[i] = wind;
			float wind2 = direction * Random.Range(0, xOffSet);
			verticalWinds[i] = wind;
			for(int j = 0; j < obstaclesInLevel.Length; j++) {
				string obstacleName = obstaclesInLevel[j];
				Vector3 obstaclePosn = Vector3.zero;
				float middleX = (oppositeGoalX + goalPosn.x) / 2;
				switch(obstacleName) {
				case "SnowHill":
					// Each obstacle is placed near the goal or the midpoint, then moved to x and z
					// of -300 unless its roll is 0. SnowHill keeps its place only on a 1-in-5
					// roll, the goalies and snowmen on 1-in-3 or 1-in-2, and Buoy on 1-in-4.
					obstaclePosn = new Vector3(goalPosn.x + UnityEngine.Random.Range(-0.2f, 0.2f), 0.2272499f, UnityEngine.Random.Range(goalPosn.z - 0.5f, goalPosn.z - 1));
					if(Random.Range(0, 5) != 0) {
						obstaclePosn = new Vector3(-300f, obstaclePosn.y, -300f);
					}
					break;
				case "GoalieA":
					obstaclePosn = new Vector3(goalPosn.x + UnityEngine.Random.Range(.5f, 1f), 0.2110394f, UnityEngine.Random.Range(goalPosn.z - 1, goalPosn.z - 2));//GoalieA is to the right of X position goalie
					if(Random.Range(0, 3) != 0) {
						obstaclePosn = new Vector3(-300f, obstaclePosn.y, -300f);
					}
					break;
				case "GoalieB":
					obstaclePosn = new Vector3(goalPosn.x + UnityEngine.Random.Range(-1, -0.5f), 0.2115335f, UnityEngine.Random.Range(goalPosn.z - 3, goalPosn.z - 5));
					if(Random.Range(0, 2) != 0) {
						obstaclePosn = new Vector3(-300f, obstaclePosn.y, -300f);
					}
					break;
				case "Buoy":
					// middleX is halfway between the two goal x values. The integer Range(0,2)
					// returns 0 or 1, so the obstacle is nudged 0 or 1 unit toward the goal.
					obstaclePosn = new Vector3(middleX + (middleX < goalPosn.x ? Random.Range(0, 2) : -Random.Range(0, 2)), 0.3465362f, UnityEngine.Random.Range(oppositeGoalZ + 20, goalPosn.z - 20));
					if(Random.Range(0, 4) != 0) {
						obstaclePosn = new Vector3(-300f, obstaclePosn.y, -300f);
					}
					break;
				case "SnowmanA":
					obstaclePosn = new Vector3(middleX + (middleX < goalPosn.x ? Random.Range(0, 2) : -Random.Range(0, 2)), 0.2150865f, UnityEngine.Random.Range(oppositeGoalZ + 10, oppositeGoalZ + 15));
					if(Random.Range(0, 3) != 0) {
						obstaclePosn = new Vector3(-300f, obstaclePosn.y, -300f);
					}
					break;
				case "SnowmanB":
					obstaclePosn = new Vector3(middleX + (middleX < goalPosn.x ? Random.Range(0, 2) : -Random.Range(0, 2)), 0.2102304f, UnityEngine.Random.Range(oppositeGoalZ + 16, oppositeGoalZ + 20));
					if(Random.Range(0, 2) != 0) {
						obstaclePosn = new Vector3(-300f, obstaclePosn.y, -300f);
					}
					break;
				}
				currentObstacles[j] = obstaclePosn;
			}
			obstaclePosns[i] = currentObstacles;
		}
	}
	
	/// <summary>
	/// Writes each goal as x,y,z followed by '|'. Invariant culture keeps '.' as the decimal point
	/// whatever the device locale.
	/// </summary>
	private static string getGoalString() {
		string output = string.Empty;
		foreach(Vector3 v in goalPosns) {
			output += v.x.ToString(CultureInfo.InvariantCulture) + "," + v.y.ToString(CultureInfo.InvariantCulture) + "," + v.z.ToString(CultureInfo.InvariantCulture) + "|";
		}
		return output;
	}
	
	private static void setGoals(string goalString) {
		string[] goals = goalString.Split('|');
		// Reads exactly goalPosns.Length entries. An entry without three parts, like the trailing
		// empty one, leaves that slot at the zero vector.
		for(int i = 0; i < goalPosns.Length; i++) {
			string g = goals[i];
			string[] posn = g.Split(',');
			if(posn.Length == 3) {
				goalPosns[i] = new Vector3(float.Parse(posn[0], CultureInfo.InvariantCulture), float.Parse(posn[1], CultureInfo.InvariantCulture), float.Parse(posn[2], CultureInfo.InvariantCulture));
			}
		}
	}
	
	private static string getWindString() {
		string output = string.Empty;
		foreach(float w in winds) {
			output += w.ToString(CultureInfo.InvariantCulture) + "|";
		}
		return output;
	}
	
	private static void setWinds(string windString) {
		string[] windSplit = windString.Split('|');
		for(int i = 0; i < winds.Length; i++) {
			string w = windSplit[i];
			if(w.Length > 0)
				winds[i] = float.Parse(w, CultureInfo.InvariantCulture);
		}
	}
	
	/// <summary>
	/// Each layout is its obstacle triples, each closed by '|', with '#' after the set, so a Level4
	/// setting looks like x,y,z|#.
	/// </summary>
	private static string getObstacleString() {
		string output = string.Empty;
		foreach(Vector3[] obstacleSet in obstaclePosns) {
			string o = string.Empty;
			foreach(Vector3 v in obstacleSet) {
				o += v.x.ToString(CultureInfo.InvariantCulture) + "," + v.y.ToString(CultureInfo.InvariantCulture) + "," + v.z.ToString(CultureInfo.InvariantCulture) + "|";
			}
			output += o + "#";
		}
		return output;
	}
	
	private static void setObstacles(string obstaclesString) {
		string[] obstaclesSplit = obstaclesString.Split('#');
		for(int i = 0; i < obstaclePosns.Length; i++) {
			string o = obstaclesSplit[i];
			string[] obstacles = o.Split('|');
			Vector3[] obstaclePosn = new Vector3[obstacles.Length];
			for(int j = 0; j < obstacles.Length; j++) {
				string posn = obstacles[j];
				string[] parts = posn.Split(',');
				if(parts.Length == 3) {
					obstaclePosn[j] = new Vector3(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
				}
			}
			obstaclePosns[i] = obstaclePosn;
		}
	}
	
	/// <summary>
	/// None of the sections contain '&amp;', so loadFromString can split on it into goals, winds
	/// and obstacles.
	/// </summary>
	public static string getDataString() {
		return getGoalString() + "&" + getWindString() + "&" + getObstacleString();
	}
	
	/// <summary>
	/// Expects a getDataString result with three '&amp;' sections. It replaces the static arrays
	/// and restarts at setting 0.
	/// </summary>
	public static void loadFromString(string levelData) {
		goalPosns = new Vector3[50];
		winds = new float[50];
		obstaclePosns = new Vector3[50][];
		string[] data = levelData.Split('&');
		setGoals(data[0]);
		setWinds(data[1]);
		setObstacles(data[2]);
		settingNumber = MultiplayerMGR.instance.host ? 0 : 0;
		turnCount = 0;
	}
}
