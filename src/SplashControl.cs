/*
 * Keeps one splash instance and replays its animation, with a sound, wherever an object tagged
 * Puck enters this trigger.
 */
using UnityEngine;


public class SplashControl : MonoBehaviour 
{
	public GameObject splash;
	
	void Start ()
	{
		// The assigned prefab is replaced by its spawned instance, so later splashes move that one
		// object.
		splash = Instantiate(splash, Vector3.zero, Quaternion.identity) as GameObject;
		splash.GetComponent<Animation>()["Take 001"].speed = 1.5f;
	}
	
	//Called when the puck collides with the water
	void OnTriggerEnter(Collider other){
		if(other.tag == "Puck")
		{
			SoundManager.instance.Play("splash");
			splash.transform.position = other.transform.position;

            if (ProLevel.instance && ProLevel.instance.proLevelNumber == 1)
            {
                // On pro level 1 the splash is placed at y = 0 instead of the puck's height.
                splash.transform.position = new Vector3(other.transform.position.x, 0, other.transform.position.z);
            }
				
			splash.GetComponent<Animation>().Stop();
			splash.GetComponent<Animation>().Play("Take 001");
		}
	}
}
