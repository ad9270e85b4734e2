/*
 * Keeps the player's multiplayer win/loss counts in PlayerPrefs and syncs them with
 * sync-scores.php. Each result is appended to a comma-separated pending list, "scoreToSync", where
 * "none" means empty, and SyncRecord sends it as per-key counts. On success DoSync drops the sent
 * part of the list and overwrites the local totals with the server's. Until the "IsLatestVersion"
 * flag is set, start-up sends the full local totals instead.
 */
using UnityEngine;
using System.Collections;

public class WinLossManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so the last instance awakened is the one kept.
	/// </summary>
	public static WinLossManager instance;
	bool syncing, syncAgain; // one sync of the pending results at a time: a call meanwhile syncs again after it

	void Awake() {
		instance = this;
	}

	void Start() {
		CheckSavedSync();
	}

	public void CheckSavedSync() {
		// A flag of 0, or an unset flag, means the full saved totals have not yet reached the
		// server.
		if(PlayerPrefs.GetInt("IsLatestVersion",0) == 0){
			SavedDataSync();
		}else{
			SyncRecord();
		}        
	}

	public void SavedDataSync() {
		if (MultiplayerMGR.HasInternet()) {
			string username = PlayerPrefs.GetString("username", string.Empty);
			if ( username != string.Empty) {
				string url = LoginManager.baseURL + "sync-scores.php";

				WWWForm theForm = new WWWForm();
				theForm.AddField("username",username);

                // Scores
                theForm.AddField("ranked_wins", PlayerPrefs.GetInt("ranked_wins", 0));
                theForm.AddField("ranked_losses", PlayerPrefs.GetInt("ranked_losses", 0));

                theForm.AddField("multi_tc_wins", PlayerPrefs.GetInt("multi_tc_wins", 0));
                theForm.AddField("multi_tc_losses", PlayerPrefs.GetInt("multi_tc_losses", 0));

                theForm.AddField("multi_classic_wins", PlayerPrefs.GetInt("multi_classic_wins", 0));
                theForm.AddField("multi_classic_losses", PlayerPrefs.GetInt("multi_classic_losses", 0));
				StartCoroutine( DoSync(url,theForm,true,"none") );
			}
		}
	}

    /// <summary>
    /// A call during a sync only sets syncAgain; with no internet or no stored username nothing is
    /// sent, and the list stays pending.
    /// </summary>
    void SyncRecord() {
		if (syncing) { syncAgain = true; return; }
		if (MultiplayerMGR.HasInternet()) {
			string username = PlayerPrefs.GetString("username", string.Empty);
			if ( username != string.Empty) {
				string url = LoginManager.baseURL + "sync-scores.php";

				WWWForm theForm = new WWWForm();
				theForm.AddField("username",username);
                string sent = PlayerPrefs.GetString("scoreToSync", "none");
                Hashtable counts = new Hashtable(); // each result recorded since the last sync
                // e.g. pending "multi_tc_wins,multi_tc_wins,ranked_losses" sends multi_tc_wins=2
                // and ranked_losses=1.
                foreach (string key in sent.Split(','))
                    counts[key] = (counts.ContainsKey(key) ? (int)counts[key] : 0) + 1;
                foreach (DictionaryEntry count in counts)
                    theForm.AddField((string)count.Key, (int)count.Value);

				syncing = true;
				StartCoroutine( DoSync(url,theForm,false,sent) );
			}
		}
    }

	IEnumerator DoSync(string url, WWWForm form, bool savedData, string sent){	
		WWW w = new WWW(url, form);
		yield return w;
		if(w != null){
			if (w.error != null) {
				Debug.Log("Error Syncing Scores" + w.error);
			}
			else {
				if (sent != "none") { // only the results this sync sent leave the pending list
					// Results recorded during the sync were appended after the sent prefix, so
					// only that prefix is cut off: pending "a,b,c" after sending "a,b" leaves
					// ",c", stored as "c".
					string rest = PlayerPrefs.GetString("scoreToSync", "none").Substring(sent.Length);
					PlayerPrefs.SetString("scoreToSync", rest == "" ? "none" : rest.Substring(1));
				}
				if (savedData) PlayerPrefs.SetInt("IsLatestVersion", 1); // the saved totals are on the server now
				// The reply's totals replace the local ones when it contains ranked_wins; each
				// value must parse as an int string.
				Hashtable scoreData = w.text.hashtableFromJson();
				if (scoreData != null && scoreData.ContainsKey("ranked_wins")) {
					PlayerPrefs.SetInt("ranked_wins", int.Parse( (string)scoreData["ranked_wins"] ) );
					PlayerPrefs.SetInt("ranked_losses", int.Parse((string)scoreData["ranked_losses"] ) );
					PlayerPrefs.SetInt("multi_tc_wins", int.Parse((string)scoreData["multi_tc_wins"] ) );
					PlayerPrefs.SetInt("multi_tc_losses", int.Parse((string)scoreData["multi_tc_losses"] ) );
					PlayerPrefs.SetInt("multi_classic_wins", int.Parse((string)scoreData["multi_classic_wins"] ) );
					PlayerPrefs.SetInt("multi_classic_losses", int.Parse((string)scoreData["multi_classic_losses"] ) );

					PlayerPrefs.Save();
				}
			}
		}
		// The saved-data sync never set syncing, so only a pending-list sync clears it and runs
		// any queued follow-up.
		if (!savedData) {
			syncing = false;
			if (syncAgain) { syncAgain = false; SyncRecord(); }
		}
	}

    /// <summary>
    /// Appends the key to the pending list and saves before syncing, so the result survives a
    /// failed or skipped sync.
    /// </summary>
    public void RecordScore(string scorekey) {
        string pending = PlayerPrefs.GetString("scoreToSync", "none");
        PlayerPrefs.SetString("scoreToSync", pending == "none" ? scorekey : pending + "," + scorekey);
        PlayerPrefs.Save();

        SyncRecord();
    }

	public void AddWin(){
        RecordScore("multi_classic_wins");
    }

	public void AddLoss(){
        RecordScore("multi_classic_losses");
	}

	public void AddTCWin(){
        RecordScore("multi_tc_wins");
	}

	public void AddTCLoss(){
        RecordScore("multi_tc_losses");
	}

	public void AddRankedWin(){
        RecordScore("ranked_wins");
	}
	
	public void AddRankedLoss(){
        RecordScore("ranked_losses");
	}

    /// <summary>
    /// Records one ranked loss, the same as AddRankedLoss.
    /// </summary>
    public void CheckGames() {
        RecordScore("ranked_losses");
    }
}
