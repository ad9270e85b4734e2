/*
 * Rotates this object about the vertical axis around the Mat object's position, one degree per
 * frame. Keyboard keys d and a start rotation in either direction, and it continues until a key is
 * released. On touch devices, a touch that begins inside the control area steers with horizontal
 * finger movement.
 */
using UnityEngine;

public class Swivel : MonoBehaviour {
	
	private bool rotLeft;
	private bool rotRight;
	private bool touching; 
	private float speed = 1.0f;
	/// <summary>
	/// Signed sum of the rotation applied so far, in degrees. rotLeft steps add to it and rotRight
	/// steps subtract from it.
	/// </summary>
	private float totalDegrees;
	private float maxDegrees = 24.0f;
	private Vector3 startPosn = Vector3.zero;
	

	void Start () {
		rotLeft = false;
		rotRight = false;
		touching = false;
		totalDegrees = 0;
		
		
	}

    void LateUpdate () {
        //Rotation Mechanism
        if (startPosn == Vector3.zero) {
            startPosn = GameObject.Find("Mat").transform.position;
        }

        // GetKeyDown fires only on the press frame, and the rotLeft flag keeps the rotation going
        // afterwards. The bound is checked before each step, so from 24 one more step reaches 25
        // and then stops. The same holds at -25 on the other side.
        if (Input.GetKeyDown("d") || rotLeft) {
            if (totalDegrees <= maxDegrees) {
            totalDegrees += speed;
            this.transform.RotateAround(startPosn, Vector3.up, speed);
            rotLeft = true;
            rotRight = false;

            }
        }
        else if (Input.GetKeyDown("a") || rotRight) {
            if (totalDegrees >= -maxDegrees) {
            totalDegrees -= speed;
            this.transform.RotateAround(startPosn, Vector3.up, -speed);
            rotRight = true;
            rotLeft = false;



            }
        }

        if (Input.GetKeyUp ("a") || Input.GetKeyUp ("d")) {
            rotLeft = false;
            rotRight = false;
        }
        

        if (Input.touchCount > 0) {
            Touch touch = Input.touches[0];
            if (touch.phase == TouchPhase.Began && CheckPosition(touch.position) && !Pause.paused) {
                touching = true;
            }

            if (touching) {
                // A frame with no horizontal movement keeps the previous direction. Positive x
                // movement selects rotLeft and negative x movement selects rotRight.
                rotLeft = ((touch.deltaPosition.x == 0.0f) && rotLeft || touch.deltaPosition.x > 0.0f);
                rotRight = ((touch.deltaPosition.x == 0.0f) && rotRight || touch.deltaPosition.x < 0.0f);

                if (rotLeft) {
                if (totalDegrees <= maxDegrees) {
                totalDegrees += speed;
                this.transform.RotateAround(startPosn, Vector3.up, speed);
                rotLeft = true;
                rotRight = false;

                 }
                }
                else if (rotRight) {
                    if (totalDegrees >= -maxDegrees) {
                    totalDegrees -= speed;
                    this.transform.RotateAround(startPosn, Vector3.up, -speed);
                    rotRight = true;
                    rotLeft = false;



                }
                }
            }

            // Lifting the finger or leaving the control area stops steering, so a new touch has to
            // begin inside the area.
            if (touch.phase == TouchPhase.Ended || !CheckPosition(touch.position)) {
                touching = false;
                rotLeft = false;
                rotRight = false;
            }
            
        }
    }

    /// <summary>
    /// The control area excludes the top eighth of the screen and covers the outer 30 percent of
    /// its width: the left side normally, the right side for left-handed players. This uses integer
    /// math, so on a 1000-pixel-wide screen the normal limit is x &lt; 300.
    /// </summary>
    bool CheckPosition(Vector2 posn) {
        if (PlayerPrefs.GetInt("Lefthanded") == 1) {
            return posn.x > Screen.width * 7 / 10 && posn.y < Screen.height * 7 / 8;
        }
        else {
            return posn.x < Screen.width * 3 / 10 && posn.y < Screen.height * 7 / 8;
        }
    }
}
