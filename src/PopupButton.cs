/*
 * On click, sends a message named after this object to its root, which handles it.
 */
using UnityEngine;

public class PopupButton : MonoBehaviour
{
	
	void OnClick ()
	{
		transform.root.SendMessage (name);
	}
}
