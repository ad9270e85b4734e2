/*
 * Loading overlay that stays up until the puck is ready and then takes itself down. In a network
 * game it waits until two "Puck"-tagged objects are found and both report initialized; in any
 * other mode it waits for the single "Puck" object. Once ready, it resets the score and level
 * settings and then deactivates itself.
 */
using UnityEngine;
using System.Collections;

public class LoadingPanel : MonoBehaviour
{
	bool hidden;
	GameObject puck;
	GameObject[] pucks;

    // Use this for initialization
    void Start()
    {
        hidden = false;
    }

    // Update is called once per frame
    void Update()
    {
		if (!hidden) {
			if (MultiplayerMGR.instance.inGame && MultiplayerMGR.instance.mode == MultiplayerMGR.NETWORK) {
				// The tag search repeats every frame until at least two pucks exist, because the
				// remote puck may be spawned later than the local one.
				if (pucks == null || pucks.Length < 2) {
					pucks = GameObject.FindGameObjectsWithTag("Puck");
				} else {
					if (pucks[0].GetComponent<PuckControl>().initialized && pucks[1].GetComponent<PuckControl>().initialized) {
						// hidden is set before the coroutine starts, so later frames cannot start
						// a second hide.
						hidden = true;
						StartCoroutine(hide(1.5f));
					}
				}
			} else {
				if (puck == null) {
					puck = GameObject.Find ("Puck");
				}
				if (puck != null && puck.GetComponent<PuckControl>().initialized) {
					hidden = true;
					StartCoroutine (hide (0));
				}
			}
		}
    }

	/// <summary>
	/// Network games wait 1.5 s here and others wait 0 s, then reset ScoreManager and LevelSettings
	/// before the panel goes away.
	/// </summary>
	IEnumerator hide(float seconds) {
		yield return new WaitForSeconds(seconds);
		ScoreManager.Reset();
		StartCoroutine(LevelSettings.instance.reset());
		NGUITools.SetActive(gameObject, false);
	}
}
