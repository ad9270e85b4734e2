/*
 * Points a fog emitter along the level's wind and resizes its particles whenever wind.x changes,
 * restarting the system so old particles vanish.
 */
using UnityEngine;

public class RollingFogController : MonoBehaviour
{
	private Quaternion startRot;
	
	private float speed = 25f;
	
	/// <summary>
	/// Starting at -1 makes the first Update apply the current wind unless wind.x is exactly -1.
	/// </summary>
	private float windX = -1f;
	
	private ParticleSystem pSystem; 

	// Use this for initialization
	void Start ()
	{
		pSystem = GetComponentInChildren<ParticleSystem> ();
		startRot = transform.rotation;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(windX != LevelSettings.instance.wind.x)
		{
			windX = LevelSettings.instance.wind.x;
			transform.rotation = startRot;
			if(windX < 0f)
			{
				
				transform.Rotate(new Vector3(0f, 180f, 0f));
			}
			
			// Speed is |25 × wind.x × 25| with a floor of 15, and lifetime 175/speed keeps travel
			// at 175 units; wind.x 0.04 gives speed 25 and lifetime 7.
			pSystem.startSpeed = Mathf.Abs(speed * (LevelSettings.instance.wind.x * 25f));
			pSystem.startSpeed = Mathf.Max(15f, pSystem.startSpeed);
			
			pSystem.startLifetime = 175f/pSystem.startSpeed;
			
			pSystem.Clear();
			pSystem.Stop();
			pSystem.Play();
				
		}	
		
	}
}
