/*
 * Holds one listed player. It is filled either from a server record by LoadData or from a Facebook
 * friend entry by FacebookSetup, and list buttons show DisplayName.
 */
using UnityEngine;
using System.Collections;

public class Player {
	
	public string username;
	public string fbID;
	public int ranked_wins;
	public int ranked_losses;
	public int multi_tc_wins;
	public int multi_tc_losses;
	public int multi_classic_wins;
	public int multi_classic_losses;
	public string DisplayName;
	public string roomname;
	
	/// <summary>
	/// Counts arrive as strings and are parsed, so a missing or non-numeric field throws. roomname
	/// is optional and defaults to empty. With timed wins 3 and losses 1 and classic wins 2 and
	/// losses 4, DisplayName is "name W:5 L:5".
	/// </summary>
	public void LoadData(Hashtable data) {
		username = (string)data["username"];
		ranked_wins = int.Parse((string)data["ranked_wins"]);
		ranked_losses = int.Parse((string)data["ranked_losses"]);
		multi_tc_wins = int.Parse((string)data["multi_tc_wins"]);
		multi_tc_losses = int.Parse((string)data["multi_tc_losses"]);
		multi_classic_wins = int.Parse((string)data["multi_classic_wins"]);
		multi_classic_losses = int.Parse((string)data["multi_classic_losses"]);
		roomname = "";
		if (data.ContainsKey ("roomname")) {
			roomname = (string)data["roomname"];
		}
		int wins = multi_tc_wins + multi_classic_wins;
		int losses = multi_classic_losses + multi_tc_losses;
		DisplayName = username +" W:"+ wins + " L:"+ losses;
	}
	
	/// <summary>
	/// Only the name and id are set, so all counts stay zero.
	/// </summary>
	public void FacebookSetup(Hashtable data) {
		username = (string)data["name"];
		fbID = (string)data["id"];
		DisplayName = username;
	}
}
