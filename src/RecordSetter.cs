/*
 * Shows net wins (wins minus losses) per multiplayer mode; e.g. 7 wins and 3 losses read "4 net
 * wins".
 */
using UnityEngine;

public class RecordSetter : MonoBehaviour {

	void Start () {
		int tcNetWins = PlayerPrefs.GetInt("multi_tc_wins") - PlayerPrefs.GetInt("multi_tc_losses");
		int classicNetWins = PlayerPrefs.GetInt("multi_classic_wins") - PlayerPrefs.GetInt("multi_classic_losses");
		
        GetComponent<UILabel>().text = "Time Challenge: " + tcNetWins + " net wins \nClassic: " + classicNetWins + " net wins"; 
	}
}
