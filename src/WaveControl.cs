/*
 * Scrolls the water material's texture offset each frame at scrollVector per second and plays an
 * idle animation if one exists; GetNearestBone returns the closest wave bone to a point.
 */
using UnityEngine;

/// <summary>
/// Wave control.  This script scrolls the texture
/// of the water surface and plays its idle animation.
/// </summary>


public class WaveControl : MonoBehaviour 
{
	//Material
	public Material waterMaterial;
	
	//Texture scroll speed.
	public Vector2 scrollVector = new Vector2(0.1f, 0.07f);
	
	void Start () 
	{
		//Play the idle animation if there is one.
		if(GetComponent<Animation>() != null)
		{
			GetComponent<Animation>().Play("idle");
		}
		
		//Reset the texture offset.
		waterMaterial.mainTextureOffset *= 0;

	}
	
	void Update () 
	{
		//Scroll the water texture.
		waterMaterial.mainTextureOffset += scrollVector * Time.deltaTime;
	}
	
	//Returns the wave bone nearest to the given position.
	public Transform GetNearestBone(Vector3 posn)
	{
		// GetComponentsInChildren includes this object itself, so childTransforms[0] is the root,
		// which is returned unless a transform whose name contains wavemotion lies closer.
		Transform[] childTransforms = GetComponentsInChildren<Transform>();
		Transform nearestChildTransform = childTransforms[0];
		
		foreach(Transform t in childTransforms)
		{
			if(t.name.Contains("wavemotion"))
			{
				if( Vector3.Distance(posn, t.position) < Vector3.Distance(posn, nearestChildTransform.position))
				{
					nearestChildTransform = t;
				}
			}
		}
		
		return nearestChildTransform;
	}
	
}
