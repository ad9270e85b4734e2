/*
 * Shows the owned count of one powerup type in the child CountLabel. PowerupPurchased adds one
 * through PowerupManager and displays the count it returns.
 */
using UnityEngine;

public class PurchasePowerupButton : MonoBehaviour {
    public PowerupType powerupType;
    
    private UILabel countLabel;
    // Use this for initialization
    void Start () {
        countLabel = transform.FindChild("CountLabel").GetComponent<UILabel>();
        countLabel.text = PowerupManager.Instance.GetPowerupCount(powerupType).ToString();
    }
	public void PowerupPurchased() {
		int newPowerupCount = PowerupManager.Instance.ModifyPowerupCountByAmount(powerupType,1);
		countLabel.text = newPowerupCount.ToString();
	}
}
