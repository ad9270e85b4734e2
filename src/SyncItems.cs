/*
 * Asks the ItemSyncManager singleton to sync stats when this object starts.
 */
using UnityEngine;

public class SyncItems : MonoBehaviour
{

	// Use this for initialization
	void Start () 
	{
		ItemSyncManager.Instance.SyncStats();
	}
}
