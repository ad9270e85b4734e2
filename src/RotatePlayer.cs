using UnityEngine;

public class RotatePlayer : MonoBehaviour {

	private NewPlayerControl player;
	private bool rotLeft;
	private bool rotRight;
	private bool touching;
	
	void Start () {
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<NewPlayerControl>();
	}
	
	void Update () {
		
	}
	
	void LateUpdate() {
		
		// keyboard mode
		if(Input.GetKeyDown("d") || rotLeft) {
			player.transform.RotateAround(Vector3.up, Time.deltaTime * 2);
			rotLeft = true;
			rotRight = false;
		} else if(Input.GetKeyDown("a") || rotRight) {
			player.transform.RotateAround(Vector3.up, -Time.deltaTime * 2);
			rotRight = true;
			rotLeft = false;
		}
		
		// key release 
		if(Input.GetKeyUp("a") || Input.GetKeyUp("d")) {
			rotLeft = false;
			rotRight = false;
		} 
		
		// touch mode
		if(Input.touchCount > 0) {
			Touch touch = Input.touches[0];
			
			// set touch mode
			if(touch.phase == TouchPhase.Began && CheckPosition(touch.position)) {
				touching = true;
			} 
			
			// only accept touch commands if property set
			if(touching) {
				// pan left with smooth fall off
				rotLeft = (touch.deltaPosition.x == 0 && rotLeft) || touch.deltaPosition.x > 0; 
				rotRight = (touch.deltaPosition.x == 0 && rotRight) || touch.deltaPosition.x < 0;
				
				if(rotLeft) {
					player.transform.RotateAround(Vector3.up, Time.deltaTime * 2);
					rotLeft = true;
					rotRight = false;
				} else if(rotRight) {
					player.transform.RotateAround(Vector3.up, -Time.deltaTime * 2);
					rotRight = true;
					rotLeft = false;
				}	
			}
			
			// disable rotation stickiness when finger is no longer touching screen or leaves center zone
			if(touch.phase == TouchPhase.Ended || !CheckPosition(touch.position)) {
				touching = false;
				rotLeft = false;
				rotRight = false;
			}
		}
	}
	
	// if touch position is less than 1/3 on either side, then it's outside the rotation zone
	// (assumes there's going to be a bunch of gui buttons down the middle and a controllable 
	// character model in the center of the screen)
	bool CheckPosition(Vector2 posn) {
		return posn.x < Screen.width * 2 / 3 && posn.x > Screen.width * 1 / 3;
	}
} 
