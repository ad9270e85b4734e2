using UnityEngine;

/// <summary>
/// Skydome control.  Controls the rotation
/// of the surrounding skydome effect.
/// </summary>
public class SkyDomeControl : MonoBehaviour 
{
	//Control of the speed of the skydome.
	public float speed = 1.0f;
	
	//Update is called once per frame
	void Update()
	{
	//Skydome dance.
		transform.Rotate(Vector3.up, speed * Time.deltaTime);
	}
}
