/*
 * Tracks coins, clothing and purchased levels that have not yet reached the server, and saves each
 * change to PlayerPrefs. SyncStats pushes them to sync-stats.php for a logged-in user. When the
 * server reports success, its credit, clothing and level lists replace the local store values and
 * the pending values are cleared. When it reports failure, they are kept for a later call. Start
 * reloads the values left pending by earlier sessions.
 */
using UnityEngine;
using System.Collections;

public class ItemSyncManager : Singleton<ItemSyncManager> 
{
	public int unsyncedCoins = 0;
	public string unsyncedClothing = string.Empty;
	public string unsyncedPurchasedLevels = string.Empty;
	
	/// <summary>
	/// Setting a value through a property also saves it. Assigning the public field directly does
	/// not.
	/// </summary>
	public int UnsyncedCoins
	{
		get { return unsyncedCoins; }
		set
		{
			unsyncedCoins = value;
			PlayerPrefs.SetInt("unsynced_coins", unsyncedCoins);
		}
	}
	
	public string UnsyncedClothing
	{
		get { return unsyncedClothing; }
		set
		{
			unsyncedClothing = value;
			PlayerPrefs.SetString("unsynced_clothing", unsyncedClothing);
		}
	}
	
	public string UnsyncedPurchasedLevels
	{
		get { return unsyncedPurchasedLevels; }
		set
		{
			unsyncedPurchasedLevels = value;
			PlayerPrefs.SetString("unsynced_purchased_levels", unsyncedPurchasedLevels);
		}
	}
	
	private void Start()
	{
		unsyncedCoins = PlayerPrefs.GetInt("unsynced_coins");
		unsyncedClothing = PlayerPrefs.GetString("unsynced_clothing");
		unsyncedPurchasedLevels = PlayerPrefs.GetString("unsynced_purchased_levels");
	}
	
	
	public void SyncStats()
	{
		//Check for logged in user
		if(!PlayerPrefs.HasKey("user_id") || PlayerPrefs.GetInt("user_id") < 0)
			return;
		
		// A missing key means nothing was ever recorded as unsynced, so the whole current
		// inventory is sent as unsynced. These assignments go to the fields and are not saved
		// here.
		if(!PlayerPrefs.HasKey("unsynced_coins"))
		{
			Debug.Log("First time using app since update. Setting unsynced values to the items you currently own.");
			unsyncedCoins = PlayerPrefs.GetInt("credit");
			unsyncedClothing = PlayerPrefs.GetString("unlocked_clothing");
			unsyncedPurchasedLevels = PlayerPrefs.GetString("purchased_levels");
		}
		
		Debug.Log(PlayerPrefs.GetInt("user_id"));
		Debug.Log("Unsynced purchased levels " + UnsyncedPurchasedLevels);
		
		//Fire off the sync
		string url = URLManager.baseURL + "sync-stats.php";
		
		WWWForm form = new WWWForm();
		form.AddField("user_id", PlayerPrefs.GetInt("user_id"));
		form.AddField("unsynced_credit", UnsyncedCoins);
		form.AddField("unsynced_unlocked_clothing", UnsyncedClothing);
		form.AddField("unsynced_unlocked_levels", UnsyncedPurchasedLevels);
		
		StartCoroutine(SyncStats(url, form));
	}
	
	private IEnumerator SyncStats(string url, WWWForm form)
	{
		WWW www = new WWW(url, form);
		
		yield return www;
		
		string jsonString = www.text;
		
		Debug.Log("Item Sync response: " + jsonString);
		
		Hashtable jsonDict = MiniJsonExtensions.hashtableFromJson(jsonString);
		
		if(jsonString != null && jsonDict != null)
		{
			// The response must contain a boolean success. Credit arrives as a JSON number parsed
			// to double and is truncated to int.
			bool success = (bool)jsonDict["success"];
			
			if(success)
			{
				double credit = (double)jsonDict["credit"];
				string unlockedClothing = (string)jsonDict["unlocked_clothing"];
				string unlockedLevels = (string)jsonDict["unlocked_levels"];
				
				StoreManager.setCredit((int)credit);
				StoreManager.setClothing(unlockedClothing);
				StoreManager.setUnlockedLevels(unlockedLevels);
				
				UnsyncedCoins = 0;
				UnsyncedClothing = string.Empty;
				UnsyncedPurchasedLevels = string.Empty;
			}
			else
			{
				string errorMessage = (string)jsonDict["error_message"];
				
				Debug.Log("Error with item sync: " + errorMessage);
			}
		}
	}
}
