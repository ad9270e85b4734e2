/*
 * Shows one powerup type's count on the first label under this button; a click activates that
 * powerup, then refreshes the count.
 */
using UnityEngine;

public class PowerupButton : MonoBehaviour {
	public PowerupType powerupType;

	private UILabel countLabel;

	void Start () {
		countLabel = GetComponentInChildren<UILabel>();
		UpdateText();
	}

	public void UpdateText () {
		if (countLabel != null) {
			countLabel.text = Singleton<PowerupManager>.Instance.GetPowerupCount(powerupType).ToString();
		}
	}

	void OnClick () {
		Singleton<PowerupManager>.Instance.ActivatePowerup(powerupType);
		UpdateText();
	}
}
