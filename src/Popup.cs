/*
 * A click shows an alert built from the title and message fields.
 */
using UnityEngine;

public class Popup : MonoBehaviour {

	public string title;
    public string message;

	void OnClick () {
		Prime31.EtceteraAndroid.showAlert(title, message, "Okay");
    }
}
