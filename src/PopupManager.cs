/*
 * A component whose Start and Update do nothing.
 */
using UnityEngine;

public class PopupManager : MonoBehaviour
{

	void Start ()
	{
		
	}

	void Update ()
	{
		
	}
}
