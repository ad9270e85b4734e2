/*
 * Builds and animates a player character from a pipe-separated appearance code. The code comes
 * from PlayerPrefs, or from MultiplayerMGR's opponent code for the remote copy in a networked
 * game. UpdateModelWithCode destroys the old model, loads body, hat and stick prefabs from
 * Resources and finds their attachment bones. UpdateTextureWithCode then layers the body textures
 * through TextureCombineUtility. Animation methods play clips on the current model, and some relay
 * themselves to other clients over Photon when it is this client's networked turn. Update places a
 * lefty once, and in networked play moves whichever player is not taking a turn 10 units back in
 * z.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using Facebook;

public class NewPlayerControl : MonoBehaviour {
	public GameObject model;
	public GameObject hat;
	public GameObject stick;
	public Transform puck_node;
	
	bool firstRun;
	
	/// <summary>
	/// Uniform scale applied to the model once its hat and stick are attached.
	/// </summary>
	float scale = .85f;
	
	/// <summary>
	/// Saved values and code fields are indices into these arrays, and the chosen strings become
	/// parts of Resources paths, so reordering or renaming entries changes which saved looks and
	/// assets load.
	/// </summary>
	public static string[] player_sex = { "female", "male" };
	public static string[] player_shirt_type = { "tshirt", "hoodie" };
	public static string[] player_hoodie_style = { "gongshow" };  
	public static string[] player_tshirt_style = { "bloodsweatandbeers", "dangler", "hockeyadvisory" };
	public static string[] player_pants_style = { "jeans", "joggers" };
	public static string[] player_hair = { "dark", "light", "red" };
	public static string[] player_scalphair = { "dark", "light", "red" };
	public static string[] player_skin = { "1", "2", "3", "4", "5", "6" };
	public static string[] player_hat = { "benchwarmer", "cap_goalie", "cap_hfip", "cowboy" };
	public static string[] player_stick = { "composite", "goalie", "wood" };
	
	public static bool connected = false;
	
	void Start () {
		// Each key is seeded only when missing, so CharacterCode can read all of them. LeftModel
		// is never seeded and reads as 0, so the defaults give the code 1|0|0|0|0|0|0|2|2|0.
		if (!PlayerPrefs.HasKey("player_sex")) { 
			PlayerPrefs.SetInt("player_sex", 1);
		}
		
		if(!PlayerPrefs.HasKey("player_shirt_type")) { 
			PlayerPrefs.SetInt("player_shirt_type", 0);
		}
		
		if(!PlayerPrefs.HasKey("player_shirt_style")) { 
			PlayerPrefs.SetInt("player_shirt_style", 0);
		}
		
		if(!PlayerPrefs.HasKey("player_pants_style")) { 
			PlayerPrefs.SetInt("player_pants_style", 0);
		}
		
		if(!PlayerPrefs.HasKey("player_hair")) { 
			PlayerPrefs.SetInt("player_hair", 0);
		}
		
		if(!PlayerPrefs.HasKey("player_scalphair")) { 
			PlayerPrefs.SetInt("player_scalphair", 0);
		}
		
		if(!PlayerPrefs.HasKey("player_skin")) { 
			PlayerPrefs.SetInt("player_skin", 0);
		}
		
		if(!PlayerPrefs.HasKey("player_hat")) { 
			PlayerPrefs.SetInt("player_hat", 2); // cap_hfip
		}
		
		if(!PlayerPrefs.HasKey("player_stick")) { 
			PlayerPrefs.SetInt("player_stick", 2); // wood
		}
		
		firstRun = true;
		
		hidden = false;
			
		storeMan = GameObject.Find("StoreManager");
		
		photonView = GetComponent<PhotonView>();
		
		// Only the remote copy in a networked game is built from the opponent's code; every other
		// case uses this device's PlayerPrefs.
		if(MultiplayerMGR.instance.inGame && MultiplayerMGR.instance.mode == MultiplayerMGR.NETWORK && !photonView.isMine) {
			StartCoroutine(UpdateModelWithCode(MultiplayerMGR.instance.oppCode));
		} else {
			StartCoroutine(UpdateModelWithPlayerPrefs());
		}
		
		// The child puck gets a back-reference to this player and its sphere collider switched
		// off; in the store scene it is destroyed.
		GameObject puck = GetComponentInChildren<PuckControl>().gameObject;
		puck.name = "Puck";
		puck.GetComponent<PuckControl>().player = this;
		
		puck.GetComponentInChildren<SphereCollider>().enabled = false;
		 
		if(storeMan.GetComponent<StoreManager>().inStoreScene) {
			Destroy(puck);
		}   
	}   
	
	[PunRPC]
	public void setCelly() {
		ScoreManager.showCelly = true;
	}
	
	/// <summary>
	/// Other clients are told to show the celly only on this client's networked turn; the animation
	/// plays locally either way.
	/// </summary>
	public void Celly() { 
		if (MultiplayerMGR.instance.inGame && MultiplayerMGR.instance.myTurn && MultiplayerMGR.instance.mode == MultiplayerMGR.NETWORK) {
			photonView.RPC("setCelly", PhotonTargets.Others);
		}
		StartCoroutine(PlayCelly());
	}
	
	IEnumerator PlayCelly() {
		if(netPlayerModel == null) {
			model.GetComponent<Animation>().Play("celly");
			yield return new WaitForSeconds(5);
			model.GetComponent<Animation>().CrossFade("idle");
		} else {
			netPlayerModel.GetComponent<Animation>().Play("celly");
			netOpponentModel.GetComponent<Animation>().Play("celly");
			yield return new WaitForSeconds(5);
			netPlayerModel.GetComponent<Animation>().CrossFade("idle");
			netOpponentModel.GetComponent<Animation>().CrossFade("idle");
		}
	}
	
	
	public void ClosetIdle() { 
		model.GetComponent<Animation>().Play("closet_idle");
	}
	
	[PunRPC]
	public void Shoot() {
		model.GetComponent<Animation>().Stop("celly");
		model.GetComponent<Animation>()["shoot"].time = 0.33f;
		model.GetComponent<Animation>()["shoot"].speed = 1f;
		model.GetComponent<Animation>().Play("shoot");
		
		StartCoroutine(ReverseShoot());
	}
	
	IEnumerator ReverseShoot() {
		yield return new WaitForSeconds(1f);
		
		// After one second the clip jumps to its end and runs at speed -1, so the swing plays
		// backward while idle starts crossfading in over it.
		model.GetComponent<Animation>()["shoot"].time = model.GetComponent<Animation>()["shoot"].length;
		model.GetComponent<Animation>()["shoot"].speed = -1f;
		model.GetComponent<Animation>().Play("shoot");
		
		model.GetComponent<Animation>().CrossFade("idle");
	}
	
	[PunRPC]
	public void DangleRight() {
		
		// The relay is guarded by myTurn, so a receiving client passes it on only if its own
		// myTurn is true. Stop clears any running clip first.
		if(MultiplayerMGR.instance.inGame && MultiplayerMGR.instance.myTurn && MultiplayerMGR.instance.mode == MultiplayerMGR.NETWORK) {
			photonView.RPC("DangleRight", PhotonTargets.Others);
		}
		
		model.GetComponent<Animation>().Stop();
		model.GetComponent<Animation>().Play("handle_backward");
	}
	
	[PunRPC]
	public void DangleLeft() {
		if(MultiplayerMGR.instance.inGame && MultiplayerMGR.instance.myTurn && MultiplayerMGR.instance.mode == MultiplayerMGR.NETWORK) {
			photonView.RPC("DangleLeft", PhotonTargets.Others);
		}
		
		model.GetComponent<Animation>().Stop();
		model.GetComponent<Animation>().Play("handle_forward");
	}
	
	/// <summary>
	/// Set from code field 9 before UpdateModelWithCode's first yield, which StartCoroutine runs
	/// synchronously, so it is in place for the first Update.
	/// </summary>
	public bool isLefty = false;
	
	public void Update () {
		
		if(firstRun) {
			firstRun = false;
			// A lefty outside the store is shifted 2.25 on x and turned 50 degrees. All scale axes
			// are then negated, and two 180-degree turns reorient the inverted transform.
			if(isLefty && !storeMan.GetComponent<StoreManager>().inStoreScene) {
				transform.position = new Vector3(transform.position.x + 2.25f, transform.position.y, transform.position.z);
				transform.Rotate(Vector3.up, 50);
				transform.localScale = new Vector3(-transform.localScale.x,-transform.localScale.y,-transform.localScale.z);

				transform.Rotate(Vector3.left, 180);
				transform.Rotate(Vector3.up, 180);
			}
		}
		
		// The local object is shown on this client's turn and the remote copy on the other's. Hide
		// and Show act only on a change of state, so the offset is not reapplied each frame.
		if(MultiplayerMGR.instance.inGame && MultiplayerMGR.instance.mode == MultiplayerMGR.NETWORK) {
			if(!photonView.isMine) {
				if(MultiplayerMGR.instance.myTurn) { 
					Hide();
				} else {
					Show();
				}
			} else  { // photonView.isMine
				if(MultiplayerMGR.instance.myTurn) { 
					Show();
				} else {
					Hide();
				}
			}
		}
	}
	
	/// <summary>
	/// The field order must match the parsed indices: sex, shirt type, skin, shirt style, pants,
	/// scalp hair, hair, hat, stick, hand.
	/// </summary>
	public static string CharacterCode() {
		string code = PlayerPrefs.GetInt("player_sex") + "|" +
				PlayerPrefs.GetInt("player_shirt_type") + "|" +
				PlayerPrefs.GetInt("player_skin") + "|" +
				PlayerPrefs.GetInt("player_shirt_style") + "|" +
				PlayerPrefs.GetInt("player_pants_style") + "|" +
				PlayerPrefs.GetInt("player_scalphair") + "|" +
				PlayerPrefs.GetInt("player_hair") + "|" +
				PlayerPrefs.GetInt("player_hat") + "|" +
				PlayerPrefs.GetInt("player_stick") + "|" +
				PlayerPrefs.GetInt("LeftModel");
		
		return code;
	}
	
	public IEnumerator UpdateModelWithPlayerPrefs() {
		yield return StartCoroutine(UpdateModelWithCode(CharacterCode()));
	}
	
	public IEnumerator UpdateModelWithCode(string code) {
	    
		// remove any existing models
		Destroy(model);
		
		// With the default code, fields 0 and 1 load 3D
		// Models/Characters/player_male/player_male_tshirt. An index outside its array throws.
		string[] values = code.Split('|');
		int player_sex_value = int.Parse(values[0]);
		int player_shirt_type_value = int.Parse(values[1]);
		int player_hat_value = int.Parse(values[7]);
		int player_stick_value = int.Parse(values[8]);
		isLefty = int.Parse(values[9]) == 1;
		
		string sexModel = "player_" + player_sex[player_sex_value];
		string shirtModel = sexModel + "_" + player_shirt_type[player_shirt_type_value];
		string hatModel = "hat_" + player_hat[player_hat_value];
		string stickModel = "stick_" + player_stick[player_stick_value];
		
		// grab sexModel prefab
		model = (GameObject)Instantiate(Resources.Load("3D Models/Characters/" + sexModel + "/" + shirtModel));
		model.transform.parent = transform;
		model.transform.localPosition = new Vector3(0,0,0);
		model.transform.rotation = transform.rotation;
		
		// Handle clips run at 2.5x and celly at 0.8x. closet_idle loops, so ClosetIdle keeps
		// playing until another clip replaces it.
		model.GetComponent<Animation>()["handle_forward"].speed = 2.5f;
		model.GetComponent<Animation>()["handle_backward"].speed = 2.5f;
		model.GetComponent<Animation>()["celly"].speed = .8f;
		model.GetComponent<Animation>()["closet_idle"].wrapMode = WrapMode.Loop;
		
		// Each node is the first bone with that exact name. With no NODE_HAT the hat is parented
		// to the scene root, and with no NODE_stick the rotation read throws.
		Transform[] bones = model.transform.GetComponentsInChildren<Transform>();
		
		Transform hat_node = null;
		foreach(Transform t in bones) {
			if(t.name == "NODE_HAT") {
				hat_node = t;
				break;
			}
		}
		
		hat = (GameObject)Instantiate(Resources.Load("3D Models/Characters/equipment/" + hatModel));
		hat.transform.parent = hat_node;
		hat.transform.localPosition = new Vector3(0,0,0);
		hat.transform.rotation = model.transform.rotation;
		
		Transform stick_node = null;
		foreach(Transform t in bones) {
			if(t.name == "NODE_stick") {
				stick_node = t;
				break;
			}
		}
		
		stick = (GameObject)Instantiate(Resources.Load("3D Models/Characters/equipment/" + stickModel));
		stick.transform.parent = stick_node; 
		stick.transform.rotation = stick_node.rotation;
		stick.transform.localPosition = new Vector3(0,0,0);
		
		puck_node = null;
		foreach(Transform t in bones) {
			if(t.name == "NODE_PUCK") {
				puck_node = t;
				break;
			}
		}
		
		model.transform.localScale = new Vector3(scale,scale,scale);
		
		// Callers yielding on this coroutine resume only after the materials are set.
		yield return StartCoroutine(UpdateTextureWithCode(code));
	}
	
	IEnumerator UpdateTextureWithCode(string code) {
		string[] values = code.Split('|');
		int player_sex_value = int.Parse(values[0]);
		int player_shirt_type_value = int.Parse(values[1]);
		int player_skin_value = int.Parse(values[2]);
		int player_shirt_style_value = int.Parse(values[3]);
		int player_pants_style_value = int.Parse(values[4]);
		int player_scalp_hair_value = int.Parse(values[5]);
		int player_hair_value = int.Parse(values[6]);
		int player_hat_value = int.Parse(values[7]);
		int player_stick_value = int.Parse(values[8]);
		int player_hand_value = int.Parse(values[9]);
		
		string sexModel = "player_" + player_sex[player_sex_value];
		string shirtModel = sexModel + "_" + player_shirt_type[player_shirt_type_value];
		
		string baseDir = "3D Models/Characters/" + sexModel + "/" + sexModel + "_";

		string hand = player_hand_value == 1 ? "lefty" : "righty";
		
		// The shirt style index is read against the t-shirt list or the hoodie list, so a hoodie
		// accepts only 0.
		string[] player_shirt_style = player_shirt_type[player_shirt_type_value] == "tshirt" ? player_tshirt_style : player_hoodie_style;
			
		// Layers stack as skin, pants, shirt, scalp hair, with later opaque pixels covering
		// earlier ones. For the default code, the shirt layer is
		// player_male_tshirt_bloodsweatandbeers_righty.
		Texture2D[] textgroup = new Texture2D[4];
		textgroup[2] = (Texture2D)Resources.Load(baseDir + player_shirt_type[player_shirt_type_value] + "_" + player_shirt_style[player_shirt_style_value] + "_" + hand);
		textgroup[1] = (Texture2D)Resources.Load(baseDir + "pants_" + player_pants_style[player_pants_style_value] + "_" + hand);
		textgroup[0] = (Texture2D)Resources.Load(baseDir + "skin_" + player_skin[player_skin_value]);
		textgroup[3] = (Texture2D)Resources.Load(baseDir + "scalphair_" + player_scalphair[player_scalp_hair_value]);

		// The child mesh must be named exactly like shirtModel. Material 0 takes the flattened 512
		// texture and material 1 takes the hair.
		SkinnedMeshRenderer modelRenderer = model.transform.Find(shirtModel).GetComponent<SkinnedMeshRenderer>(); 
		modelRenderer.materials[0].mainTexture = TextureCombineUtility.Flatten(this, textgroup, 512);
		
		modelRenderer.materials[1].mainTexture = (Texture2D)Resources.Load(baseDir + "hair_" + player_hair[player_hair_value]);
		
		MeshRenderer hatRenderer = hat.GetComponentInChildren<MeshRenderer>();
		hatRenderer.material.mainTexture = (Texture2D)Resources.Load("3D Models/Characters/equipment/hat_" + player_hat[player_hat_value] + "_" + hand);
		hatRenderer.material.shader = Shader.Find("Mobile/Diffuse");
		
		MeshRenderer stickRenderer = stick.GetComponentInChildren<MeshRenderer>();
		stickRenderer.material.mainTexture = (Texture2D)Resources.Load("3D Models/Characters/equipment/stick_" + player_stick[player_stick_value] + "_" + hand);
		
		// mem-unload all unused textures
		Resources.UnloadUnusedAssets();
		
		yield return null;
	}
	
	bool hidden;
	
	public void Hide() {
		if(!hidden) {
			hidden = true;
			transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - 10);
		}
	}
	
	public void Show() {
		if(hidden) {
			hidden = false;
			transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + 10);
		}
	}
	
	public PhotonView photonView;
	
	GameObject storeMan;
	
	GameObject netPlayerModel;
	Transform playerPuckNode;
	GameObject netOpponentModel;
	Transform opponentPuckNode;
}
