/*
 * Opens the Android email composer to the support address on click.
 */
using UnityEngine;

public class SupportButton : MonoBehaviour {
	void OnClick () {
		Prime31.EtceteraAndroid.showEmailComposer("support@game-support.example","Saucer King Support","",false);
	}
}
