/*
 * A store entry that may have to be bought before use. Locked entries and powerups show their cost
 * and, on click, ask for confirmation in an Android alert; a Buy answer unlocks the item through
 * StoreManager and then selects it. Unlocked entries are selected directly by writing their index
 * into PlayerPrefs, and the player model is rebuilt from those prefs in the store scene.
 * StoreManager.lockButtons blocks store buttons that check it while a change is in progress.
 */
using UnityEngine;
using System.Collections;

public class StoreButton : MonoBehaviour {
    public string category;
    public int index;
    public int cost = 0;

    private bool locked;
    private string item;
    private string activeName;
    private string inactiveName;
    private string lockedName;
    private UISprite sprite;
    private UILabel label;
    private bool ran = false;
	/// <summary>
	/// Marks this button as the one that opened the alert. Every StoreButton hears the shared alert
	/// event, so only the flagged button acts on Buy.
	/// </summary>
	private bool clicked = false;
    private StoreManager storeManager;

    // Use this for initialization
    void Start () {
        // This subscribes to a static event, so OnDestroy must remove the handler.
        Prime31.EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;
        // Builds the lock key: category player_hair with index 3 gives player_hair-3.
        item = category + '-' + index;
        sprite = gameObject.GetComponentInChildren<UISprite>();
        activeName = sprite.spriteName.Replace("inactive", "active");
        lockedName = sprite.spriteName.Replace("inactive", "locked");
        inactiveName = sprite.spriteName;
        ran = false;
        clicked = false;

        label = transform.FindChild("Label").GetComponent<UILabel>();
        label.depth = 10;
        label.text = string.Empty;
        storeManager = GameObject.Find("StoreManager").GetComponent<StoreManager>();
	}

    void OnDestroy () {
        Prime31.EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
    }
	
	// Update is called once per frame
	void Update () {
        // The lock state is read once, on the first frame, and afterwards only a confirmed
        // purchase changes it.
        if (!ran) {
            locked = StoreManager.isLocked(item);
            ran = true;
        }
        label.text = string.Empty;
        // Powerups always show just their cost and never change their sprite.
        if (category == "powerup") {
            label.text = cost.ToString();
        }
        else if (locked) {
            sprite.spriteName = lockedName;
            label.text = cost + " C";
        }
        else if (category == "player_tshirt_style") {
            if (PlayerPrefs.GetInt("player_shirt_type") == 0 && PlayerPrefs.GetInt("player_shirt_style") == index) {
                sprite.spriteName = activeName;
            }
            else {
                sprite.spriteName = inactiveName;
            }
        }
        else if (category == "player_hoodie_style") {
            if (PlayerPrefs.GetInt("player_shirt_type") == 1 && PlayerPrefs.GetInt("player_shirt_style") == index) {
                sprite.spriteName = activeName;
            }
            else {
                sprite.spriteName = inactiveName;
            }
        }
        else if (PlayerPrefs.GetInt(category) == index)
        {
            sprite.spriteName = activeName;
        }
        else
        {
            sprite.spriteName = inactiveName;
        }
	
	}

    void OnClick() {
        if (!StoreManager.lockButtons) {
            StoreManager.lockButtons = true;

            // On the buying path the lock is released as soon as the alert opens; the purchase
            // itself happens in alertButtonClickedEvent.
            if (locked || category == "powerup")
            {
                // With 50 credits, an item costing 60 is refused here, before any confirmation
                // alert.
                if (cost > StoreManager.credit)
                {
                    Prime31.EtceteraAndroid.showAlert("Not Enough Funds", "You don't have enough money to purchase this item.", "Okay");
                    StoreManager.lockButtons = false;
                    return;
                }
				clicked = true;
                Prime31.EtceteraAndroid.showAlert("Purchase", "Are you sure you'd like to buy this item?", "Buy", "Cancel");
                StoreManager.lockButtons = false;
                return;
            }

			storeManager.playLoading();
            // Stays -1 for the shirt categories, so the model is always rebuilt for them.
            int previousIndex = -1;
            if (category == "player_tshirt_style")
            {
                PlayerPrefs.SetInt("player_shirt_type", 0);
                PlayerPrefs.SetInt("player_shirt_style", this.index);
            }
            else if (category == "player_hoodie_style")
            {
                Debug.Log("Setting hoodie");
                PlayerPrefs.SetInt("player_shirt_type", 1);
                PlayerPrefs.SetInt("player_shirt_style", this.index);
            }

            else {
                previousIndex = PlayerPrefs.GetInt(category);
                PlayerPrefs.SetInt(category, this.index);
            }
            // Re-selecting the current item skips the rebuild and only stops the loading display
            // and releases the lock.
            if (previousIndex != this.index) 
            {
                StartCoroutine(UpdatePlayer());
            }
            else
            {
				storeManager.stopLoading();
                StoreManager.lockButtons = false;
            }
        }
    }

    IEnumerator UpdatePlayer () {
        yield return new WaitForSeconds(1f);
        // Outside the store scene, only the lock is released.
        if (storeManager.inStoreScene) {
            NewPlayerControl player = GameObject.FindGameObjectWithTag("Player").GetComponent<NewPlayerControl>();    
            // The player is lowered 100 units during the rebuild and raised back afterwards.
            player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y-100f, player.transform.position.z);
            yield return StartCoroutine(player.UpdateModelWithPlayerPrefs());
            player.ClosetIdle();
            player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y+100f, player.transform.position.z);
            storeManager.stopLoading();
        }
        StoreManager.lockButtons = false;

    }
    
    void alertButtonClickedEvent(string text) {
		if (clicked && text == "Buy") {
            // Powerups change no model, so no loading display is started for them; UpdatePlayer
            // still runs afterwards.
            if (category != "powerup") {
                storeManager.playLoading();
            }
            locked = false;
            // Passes the item key and the cost to StoreManager.unlock.
            StoreManager.unlock(item,cost);
			if (category == "player_tshirt_style")
			{
				PlayerPrefs.SetInt("player_shirt_type", 0);
				PlayerPrefs.SetInt("player_shirt_style", this.index);
			}
			else if (category == "player_hoodie_style")
			{
				Debug.Log("Setting hoodie");
				PlayerPrefs.SetInt("player_shirt_type", 1);
				PlayerPrefs.SetInt("player_shirt_style", this.index);
			}
			else if (category == "powerup")
				gameObject.GetComponent<PurchasePowerupButton>().PowerupPurchased();
			else
				PlayerPrefs.SetInt(category, this.index);
            StartCoroutine(UpdatePlayer());
        }
        // Reset on every alert answer, so a Cancel, or an alert opened by another button, leaves
        // this button unarmed.
        clicked = false;
    }
}
