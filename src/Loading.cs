/*
 * Draws a spinning loading texture, loaded from Resources under Menus/ by textureName, as a square
 * centred on the screen.
 */
using UnityEngine;

public class Loading : MonoBehaviour {

    public string textureName;
    private Texture2D loadTexture;
    private float rotAngle ;
    private Vector2 pivotPoint ;
    float width;
    float height;
    private float X;
    private float Y;
    private float W;
    private float H;
    private float pivotX = 0.5f;
    private float pivotY = 0.5f;
    private float size = 0.1f;

    private string basePath = "Menus/";

    void Start() {
        loadTexture = Resources.Load(basePath + textureName) as Texture2D;
        width = Screen.width;
        height = Screen.height;
        // The square's side is 10% of the screen width, and it is centred: on a 1920x1080 screen,
        // W = H = 192, X = 864 and Y = 444.
        X = pivotX * width - .5f * (size * width);
        Y = pivotY * height - .5f * (size * width);
        W = size * width;
        H = W;
        pivotPoint = new Vector2(width * pivotX, height * pivotY);
    }
	
	void OnGUI() {
        GUI.depth = 0;
		// The angle wraps to zero after ten full turns.
		if (rotAngle > 3600) {
			rotAngle = 0.0f;
		}
		GUIUtility.RotateAroundPivot (rotAngle, pivotPoint);
		GUI.DrawTexture(new Rect(X,Y, W, H), loadTexture);
		// Rotation speed depends on how often OnGUI runs, not on elapsed time.
		rotAngle += 0.6f;
	}
}
