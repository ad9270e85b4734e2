/*
 * Animates the level complete message. Awake finds the two text objects, remembers the title's
 * authored scale and hides both; PlayAnimation then runs the sequence as a coroutine. The title
 * grows back to its saved scale, and the unlocked text appears while the title shakes. After a
 * pause the title shrinks to zero and both objects are deactivated. Awake must have run before
 * PlayAnimation, because the grow step depends on the saved scale.
 */
using UnityEngine;
using System.Collections;

public class LevelCompletePopup: MonoBehaviour {

    private GameObject levelCompleteText;
    private GameObject nextLevelUnlockedText;
    private Vector3 levelCompleteTextSize;

    void Awake () {
        levelCompleteText = GameObject.Find ("LevelCompleteText");
        nextLevelUnlockedText = GameObject.Find ("NextLevelUnlockedText");

        // The authored scale is saved before collapsing the title, so the grow tween can restore
        // its exact size.
        levelCompleteTextSize = levelCompleteText.transform.localScale;
        levelCompleteText.transform.localScale = new Vector3(0,0,1);
        NGUITools.SetActive (levelCompleteText, false);
        NGUITools.SetActive (nextLevelUnlockedText, false);

    }

    public void PlayAnimation () {
        StartCoroutine (DisplayPopups ());
    }

    private IEnumerator DisplayPopups () {
        //Level Complete

        NGUITools.SetActive (levelCompleteText, true);
        TweenScale.Begin (levelCompleteText, .2f, levelCompleteTextSize);

        yield return new WaitForSeconds (.8f);

        NGUITools.SetActive (nextLevelUnlockedText, true);
        // Six 80 ms rotation tweens alternate between -2 and +2 degrees around z, giving about
        // half a second of shaking.
        float shakeTime = .080f;
        TweenRotation.Begin (levelCompleteText, shakeTime, Quaternion.Euler (new Vector3 (0, 0, -2)));
        yield return new WaitForSeconds (shakeTime);
        TweenRotation.Begin (levelCompleteText, shakeTime, Quaternion.Euler (new Vector3 (0, 0, 2)));
        yield return new WaitForSeconds (shakeTime);
        TweenRotation.Begin (levelCompleteText, shakeTime, Quaternion.Euler (new Vector3 (0, 0, -2)));
        yield return new WaitForSeconds (shakeTime);
        TweenRotation.Begin (levelCompleteText, shakeTime, Quaternion.Euler (new Vector3 (0, 0, 2)));
        yield return new WaitForSeconds (shakeTime);
        TweenRotation.Begin (levelCompleteText, shakeTime, Quaternion.Euler (new Vector3 (0, 0, -2)));
        yield return new WaitForSeconds (shakeTime);
        TweenRotation.Begin (levelCompleteText, shakeTime, Quaternion.Euler (new Vector3 (0, 0, 2)));
        yield return new WaitForSeconds (shakeTime);

        yield return new WaitForSeconds (1);

        // Shrinks over 0.2 s and waits just as long, so the shrink finishes before the objects are
        // deactivated.
        TweenScale.Begin (levelCompleteText, .2f, new Vector3 (0, 0, 1));

        yield return new WaitForSeconds (.2f);

        NGUITools.SetActive (nextLevelUnlockedText, false);
        NGUITools.SetActive (levelCompleteText, false);

    }
}
