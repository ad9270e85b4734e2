/*
 * Posts the saved user id to the server's score script and, when the answer arrives, fills one
 * label per board with ranked username and score lines; a failed download is only logged.
 */
using UnityEngine;
using System.Collections;

public class LeaderboardManager : MonoBehaviour {
	// The boards as post-score.php names them, shown in this order.
	public static string[] boards = {"callup", "grinder", "dangler", "beauty", "allstar", "mptime", "mpclassic", "proLevel1"};
	public UILabel[] boardLabels;

	public void getScores () {
		WWWForm form = new WWWForm();
		form.AddField("user_id", PlayerPrefs.GetInt("user_id"));
		StartCoroutine(showScores(new WWW(URLManager.baseURL + "get-scores.php", form)));
	}

	IEnumerator showScores (WWW download) {
		yield return download;

		if (download.error != null) {
			Debug.Log("Error getting scores: " + download.error);
			yield break;
		}

		Hashtable scores = MiniJsonExtensions.hashtableFromJson(download.text);
		// Stops at the shorter of boards and labels, so surplus labels keep their text.
		for (int i = 0; i < boards.Length && i < boardLabels.Length; i++) {
			string text = "";
			int rank = 1;
			// Each board's entry is read as a list of rows, and ranks restart at 1 for every
			// board.
			foreach (Hashtable row in (ArrayList)scores[boards[i]]) {
				text += rank++ + ". " + row["username"] + " " + row["score"] + "\n";
			}
			boardLabels[i].text = text;
		}
	}
}
