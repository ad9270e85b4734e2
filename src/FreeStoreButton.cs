/*
 * Selects a free cosmetic item by saving this button's index in PlayerPrefs under the category
 * key, then rebuilds the player model from those prefs after a one-second wait. Update highlights
 * whichever button's index matches the saved value. The static StoreManager.lockButtons flag stops
 * store buttons that check it from acting until the rebuild finishes and the loading display is
 * stopped.
 */
using UnityEngine;
using System.Collections;

public class FreeStoreButton : MonoBehaviour {
    public string category;
    public int index;

    private UISprite sprite;
    private string activeName;
    private string inactiveName;
    private StoreManager storeManager;

    // Use this for initialization
    void Start () {
        sprite = gameObject.GetComponentInChildren<UISprite>();
        // The active name replaces "inactive" in the sprite name, so hat_inactive becomes
        // hat_active.
        activeName = sprite.spriteName.Replace("inactive", "active");
        inactiveName = sprite.spriteName;
        storeManager = GameObject.Find("StoreManager").GetComponent<StoreManager>();
	}
	
	// Update is called once per frame
	void Update () {
        // GetInt returns 0 for a missing key, so index 0 shows as active until a choice is saved.
        if (PlayerPrefs.GetInt(category) == index)
        {
            sprite.spriteName = activeName;
        }
        else
        {
            sprite.spriteName = inactiveName;
        }
	}
   
    void OnClick () {
        if (!StoreManager.lockButtons) {
            StoreManager.lockButtons = true;
            storeManager.playLoading();
            PlayerPrefs.SetInt(category, index);
            if (category == "player_hair") {
                // A hair choice is also copied into player_scalphair.
                PlayerPrefs.SetInt("player_scalphair", index);   
            }
            StartCoroutine(UpdatePlayer());
        }
    }

    IEnumerator UpdatePlayer () {
        yield return new WaitForSeconds(1f);
        NewPlayerControl player = GameObject.FindGameObjectWithTag("Player").GetComponent<NewPlayerControl>();    
        // The player is lowered 100 units during the rebuild and raised by the same amount
        // afterwards, so its final position is unchanged.
        player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y-100f, player.transform.position.z);
        yield return StartCoroutine(player.UpdateModelWithPlayerPrefs());
        player.ClosetIdle();
        player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y+100f, player.transform.position.z);
        storeManager.stopLoading();
        StoreManager.lockButtons = false;

    }
}
