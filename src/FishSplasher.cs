/*
 * Plays a splash effect each time the child "main" drops below a water height, and restarts the
 * fish's jump after WasMoved. Start builds the splash from a Resources prefab, Update detects the
 * downward crossing, and WasMoved holds splashing off until the delayed replay.
 */
using UnityEngine;
using System.Collections;

public class FishSplasher : MonoBehaviour {

	GameObject splash;
	Transform actualFishTransform;
	bool canSplash;
	bool wasUp = true;
	float groundY = 0.5f;

	void Start () {
		actualFishTransform = transform.FindChild("main");
		splash = (GameObject) Instantiate(Resources.Load("3D Models/obstacles/splash"), Vector3.zero, Quaternion.identity);
		splash.transform.parent = this.transform;
		splash.transform.localPosition = Vector3.zero;
		splash.transform.position = new Vector3(splash.transform.position.x, -0.1f, splash.transform.position.z);
		splash.transform.localScale = new Vector3(20f, 20f, 20f);
		splash.GetComponent<Animation>()["Take 001"].speed = 1.5f;
	}

	public void WasMoved(){
		splash.SetActiveRecursively(false);
		GetComponent<Animation>().Rewind();
		GetComponent<Animation>().Play();
		canSplash = false;
		// Rewind, play, then stop at end of frame parks the animation at its first pose; the
		// second coroutine replays it 0.5 s later and re-enables splashing.
		StartCoroutine(HandleAnimationReset());
		StartCoroutine(JumpAfterDelay());
	}

	IEnumerator HandleAnimationReset() {
		yield return new WaitForEndOfFrame();
		GetComponent<Animation>().Stop();
	}

	IEnumerator JumpAfterDelay(){
		yield return new WaitForSeconds(0.5f);
		GetComponent<Animation>().Play();
		canSplash = true;
	}

	public void Splash(){
		if(canSplash){
			splash.SetActiveRecursively(true);
			splash.GetComponent<Animation>().Stop();
			splash.GetComponent<Animation>().Play("Take 001");
		}
	}

	void Update(){
		if(wasUp){
			// wasUp makes each descent past 0.5 splash once, and it rearms only after the fish
			// rises back above.
			if(actualFishTransform.position.y < groundY){
				wasUp = false;
				Splash();
			}
		}else{
			if(actualFishTransform.position.y > groundY){
				wasUp = true;
			}
		}
	}
}
