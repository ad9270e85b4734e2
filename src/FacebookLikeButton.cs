/*
 * Sets up the Facebook login manager and starts hidden; a click sends the current score as a like.
 */
using UnityEngine;

public class FacebookLikeButton : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Singleton<FacebookLoginManager>.Instance.Init ();
		NGUITools.SetActive(gameObject, false);
	}

	void OnClick () {
		int shooterScore = ScoreManager.score;
		Singleton<FacebookLoginManager>.Instance.LikeGameScore (shooterScore);
	}
}
