/*
 * When the scene starts, slides every Button-tagged object in from 1000 units to the right, top to
 * bottom, and blocks clicks while they move.
 */
using UnityEngine;
using System.Collections;
using System;

public class SlideIn : MonoBehaviour {

	GameObject[] buttons;

	void Start () {
        buttons = GameObject.FindGameObjectsWithTag("Button");

        // Sorts by descending y. The int cast truncates the difference, so buttons less than one
        // unit apart compare as equal.
        Array.Sort(buttons, (a, b) => {
            return (int)(b.transform.localPosition.y - a.transform.localPosition.y);
        });

        foreach (GameObject button in buttons) {
            Vector3 posn = button.transform.localPosition;
            button.transform.localPosition = new Vector3(posn.x+1000, posn.y, posn.z);
        }

        StartCoroutine(slideAndLoad());
	}

	void Update () {}

    /// <summary>
    /// Example with 6 buttons: tweens start at 0.5 s and every 0.05 s after that. The last starts
    /// at 0.75 s and ends at 1.25 s, and colliders come back at 1.3 s.
    /// </summary>
    IEnumerator slideAndLoad() {
        yield return new WaitForSeconds(0.5f);

		foreach (GameObject button in buttons) {
            BoxCollider bc = button.GetComponent<BoxCollider>();
            if (bc) {
                bc.enabled = false;
            }
			
            Vector3 posn = button.transform.localPosition;
			TweenPosition.Begin(button, .5f, new Vector3(posn.x-1000, posn.y, posn.z));
            yield return new WaitForSeconds(0.05f);
		}

        yield return new WaitForSeconds(0.5f);

        foreach (GameObject button in buttons) {
            BoxCollider bc = button.GetComponent<BoxCollider>();
            if (bc) {
                bc.enabled = true;
            }
        }
    }
}
