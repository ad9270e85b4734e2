/*
 * Keeps a shadow under the puck by casting a ray straight down from it each frame and moving the
 * shadow to the hit point.
 */
using UnityEngine;

public class ShadowFollow : MonoBehaviour 
{
	private GameObject following;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!following)
		{
			following = GameObject.Find("Puck");
		}
		
		if(!following)
		{
			return;
		}
		
		RaycastHit hit;
        if (Physics.Raycast(following.transform.position, -Vector3.up, out hit))
        {
			transform.position = hit.point;

			// Width depends on the puck's height above the hit: 0.03 under 0.1, 0.04 under 1, 0.03
			// under 5, else 0.02.
			if(hit.distance < 0.1)
			{
				transform.localScale = new Vector3(0.03f, 1f, 0.03f);
			}
			else if (hit.distance < 1f)
			{
				transform.localScale = new Vector3(0.04f, 1f, 0.04f);
			}
			else if(hit.distance < 5f)
			{
				transform.localScale = new Vector3(0.03f, 1f, 0.03f);
			}
			else
			{
				transform.localScale = new Vector3(0.02f, 1f, 0.02f);
			}
        }
        else
        {
            // Zero scale hides the shadow when nothing lies below.
            transform.localScale = Vector3.zero;
        }

	}
}
