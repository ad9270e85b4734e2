/*
 * Keeps the coin balance, unlocked clothing and purchased levels in static fields that mirror
 * PlayerPrefs, and loads them in Awake, writing defaults on first run. Purchases check the
 * balance, deduct the cost, log a Flurry event, append the item to a pipe-separated PlayerPrefs
 * string and record the change in ItemSyncManager's unsynced fields for later upload. getCoins
 * awards a fixed coin amount once a level's score threshold is met. The static methods read arrays
 * that Awake fills, so Awake must run first. In the store scene, the coin label is refreshed every
 * frame.
 */
using UnityEngine;
using System.Collections;

public enum CharacterState {
	Idle = 0,
	Walking = 1,
    Trotting = 2,
    Running = 3,
    Jumping = 4,  
}
public class StoreManager : MonoBehaviour {
	/// <summary>
	/// In-memory copy of the "credit" pref; addCredit and getCoins reread the pref before changing
	/// it.
	/// </summary>
	public static int credit = 0;
	public static string[] unlockedClothing;
	public static string[] purchasedLevels;
	public static bool lockButtons;

	private GameObject loadingWheel;
	public GameObject loadingWheelPrefab;
	private NewPlayerControl player;
	private UILabel creditLabel;
	public bool inStoreScene;
	/// <summary>
	/// Makes getCoins award at most once until Awake resets it to false.
	/// </summary>
	public static bool credited;

	void Awake()
	{
		credited = false;
		lockButtons = false;

		// credit
		if (!PlayerPrefs.HasKey ("credit")) {
			credit = 0;
			PlayerPrefs.SetInt("credit", credit);
		}
		else {
			credit = PlayerPrefs.GetInt ("credit");
		}

		// clothing
		if(!PlayerPrefs.HasKey ("unlocked_clothing")) {
            // Items are separated by '|', the same separator Split and the purchase methods use.
            PlayerPrefs.SetString("unlocked_clothing", "player_tshirt_style-0|player_pants_style-0|player_hat-2|player_stick-2|powerup");
		}

		unlockedClothing = PlayerPrefs.GetString ("unlocked_clothing").Split('|');

		// level unlocks
		if(!PlayerPrefs.HasKey ("purchased_levels")) {
			PlayerPrefs.SetString("purchased_levels", string.Empty);
		}

		// An empty pref splits into one empty entry, so purchasedLevels is never a zero-length
		// array.
		purchasedLevels = PlayerPrefs.GetString ("purchased_levels").Split ('|');
		Debug.Log (purchasedLevels);

        // inStoreScene is read during Awake, so it must already be set on the component; the scene
        // then needs a "Player"-tagged object and a "CreditLabel" object.
        if (inStoreScene) {
            player = GameObject.FindGameObjectWithTag("Player").GetComponent<NewPlayerControl>();
            creditLabel = GameObject.Find("CreditLabel").GetComponent<UILabel>();
            StartCoroutine(InitStore());
        }
    }

	void Update() {
        if (inStoreScene) {
            // Polling each frame shows balance changes made by the static methods without any
            // callback.
            creditLabel.text = credit + " Coins";
        }
	}

    IEnumerator InitStore() {
        // Waits until the model is rebuilt from the saved prefs before playing the closet idle.
        yield return StartCoroutine(player.UpdateModelWithPlayerPrefs());
        player.ClosetIdle();
    }

	public static void setUnlockedLevels(string levels) {
		purchasedLevels = levels.Split('|');
		PlayerPrefs.SetString ("purchased_levels", levels);
	}

	/// <summary>
	/// Returns false with nothing changed when cost exceeds credit; cost equal to credit is allowed
	/// and leaves 0. Nothing checks for duplicates, so buying the same item again charges again and
	/// appends it again.
	/// </summary>
	public static bool unlockLevel(string item, int cost) {
		if (cost > credit) {
			return false;
		}
		
		Prime31.FlurryAnalytics.logEvent("bought_"+item);
		
		credit -= cost;
		
		// ISM
		ItemSyncManager.Instance.UnsyncedCoins -= cost;
		
		PlayerPrefs.SetInt ("credit", credit);
		string unlocked = PlayerPrefs.GetString ("purchased_levels");
		// With the empty default this gives "|Level2", so the stored string keeps a leading empty
		// entry.
		unlocked += "|" + item;
		
		// Leaves out the leading separator only for the first unsynced item.
		if(ItemSyncManager.Instance.UnsyncedPurchasedLevels == string.Empty)
		{
			ItemSyncManager.Instance.UnsyncedPurchasedLevels += item; 
		}
		else
		{
			ItemSyncManager.Instance.UnsyncedPurchasedLevels += "|" + item;  
		}
		
		PlayerPrefs.SetString ("purchased_levels", unlocked);
		purchasedLevels = unlocked.Split ('|');
		
		return true;
	}

	public static bool isLevelPurchased(string level) {
		for (int i = 0; i < purchasedLevels.Length; i++) {
			if(purchasedLevels[i] == level) {
				return true;
			}
		}
		return false;
	}

	public static void setClothing(string clothing) {
		unlockedClothing = clothing.Split ('|');
		PlayerPrefs.SetString ("unlocked_clothing", clothing);
	}

	/// <summary>
	/// Same flow as unlockLevel, applied to the clothing pref and ItemSyncManager.UnsyncedClothing.
	/// </summary>
	public static bool unlock(string item, int cost) {
		if (cost > credit) {
			return false;
		}
		
		Prime31.FlurryAnalytics.logEvent("bought_"+item);
		
		credit -= cost;

        // ISM
        ItemSyncManager.Instance.UnsyncedCoins -= cost;

		PlayerPrefs.SetInt ("credit", credit);
		string unlocked = PlayerPrefs.GetString ("unlocked_clothing");
		unlocked += "|" + item;

		if(ItemSyncManager.Instance.UnsyncedClothing == string.Empty)
		{
			ItemSyncManager.Instance.UnsyncedClothing += item; 
		}
		else
		{
			ItemSyncManager.Instance.UnsyncedClothing += "|" + item;  
		}

		PlayerPrefs.SetString ("unlocked_clothing", unlocked);
		unlockedClothing = unlocked.Split ('|');

		return true;
	}
	/// <summary>
	/// Inverted result: returns true when the item is not in the unlocked list.
	/// </summary>
	public static bool isLocked(string item) {
		for(int i = 0; i < unlockedClothing.Length; i++) {
			if(unlockedClothing[i] == item) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Adds to the stored balance rather than the static field, and counts the amount as unsynced.
	/// </summary>
	public static void addCredit(int funds) {
		credit = PlayerPrefs.GetInt ("credit");
		credit += funds;

        // ISM
        ItemSyncManager.Instance.UnsyncedCoins += funds;

		PlayerPrefs.SetInt ("credit", credit);
	}

	/// <summary>
	/// Unlike addCredit, this overwrites the balance and leaves UnsyncedCoins untouched.
	/// </summary>
	public static void setCredit(int funds) {
		credit = funds;
		PlayerPrefs.SetInt ("credit", funds);
	}

	/// <summary>
	/// A level name not listed leaves passed false, so getCoins awards nothing for it.
	/// </summary>
	private static bool Passed(string  lastLevel, int score) {
		bool passed = false;
		switch (lastLevel) {
		case "Level1":
			passed = score >= 2000;
			break;
		case "Level2":
			passed = score >= 4000;
			break;
		case "Level3":
			passed = score >= 5000;
			break;
		case "Level4":
			passed = score >= 7000;
			break;
		case "Level5":
			passed = score >= 10000;
			break;
		case "ProLevel1":
			passed = score >= 40000;
			break;
		}
		return passed;
	}
	/// <summary>
	/// Example: "Level3" with score 5200 meets the 5000 threshold and adds 25 coins, but only
	/// outside a multiplayer game, before credited is set, and when the "NoTime" pref is 0 (GetInt
	/// returns 0 for a missing key). The balance is returned either way.
	/// </summary>
	public static int getCoins(string lastLevel, int score) {
		credit = PlayerPrefs.GetInt ("credit");
		if (!MultiplayerMGR.instance.inGame && Passed(lastLevel, score) 
			&& !credited && PlayerPrefs.GetInt("NoTime") == 0) {
			credited = true;
			switch (lastLevel) {
			case "Level1": 
				addCredit(5);
				break;
			case "Level2":
				addCredit(15);
				break;
			case "Level3":
				addCredit(25);
				break;
			case "Level4":
				addCredit(35);
				break;
			case "Level5":
				addCredit(50);
				break;
			case "ProLevel1":
				addCredit(80);
				break;
			}
		}

		return credit;
	}

	public void playLoading()
	{
		if (inStoreScene)
		{
			// Only the most recent instance is kept, so stopLoading destroys just that one.
			loadingWheel = (GameObject)Instantiate(loadingWheelPrefab);
		}
	}
	public void stopLoading()
	{
		Destroy(loadingWheel);
	}

}
