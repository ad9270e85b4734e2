/*
 * Drives one puck from the moment it sits on the player's stick until it scores, misses or is
 * reset, and mirrors the opponent's puck in network matches. Update reads a touch or mouse swipe.
 * processSwipe turns the swipe into a dangle, an early reset or a shot force, and FixedUpdate
 * applies that force as an impulse on the next physics step, along with wind and the aiming pull.
 * The same force reaches the other client through the networkShot RPC, after which the shooter
 * streams snapshots every 0.1 s that the other side blends in. Every shot ends in the reset
 * coroutine, which records misses, hands over the turn and puts the puck back on the player's puck
 * node; currentlyResetting and stopping the named coroutine keep it from running twice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*****************************************************************************
 * PuckControl.cs                                                            *
 * ----------------                                                          *
 *                                                                           *
 * This script defines any and all behavior for the puck.                    *
 * Per-frame updates:                                                        *
 *    Checks input events.                                                   *
 *                                                                           *
 * This script contains many important functions involving the puck.         *
 *  - initialization                                                         *
 *  - controlling the puck                                                   *
 *  - swipe direction and force calculation                                  *
 *  - situational force adjustment                                           *
 *                                                                           *
 *****************************************************************************/

public class PuckControl : MonoBehaviour
{
    /// <summary>
    /// Only one of the two cameras is enabled at a time: behindCam while the puck waits on the
    /// stick, followCam while a shot is in flight.
    /// </summary>
    private Camera behindCam;
    private Camera followCam;

    /// <summary>
    /// World position the puck is measured from: hasMoved compares against its z, goal points use
    /// its distance to the goal, and reset sets it to the puck's spot on the stick.
    /// </summary>
    private Vector3 startPosn;

    public Transform puckTransform;

    /// <summary>
    /// False until the first Update has parented the puck and found the cameras; reset uses
    /// behindCam and followCam found there.
    /// </summary>
    public bool initialized;
    public bool gongerVisionActive;

    private GameObject gongerGlow;

    private Vector3 touchStart;
    private Vector3 touchEnd;
    /// <summary>
    /// Set when a swipe starts inside the allowed screen area; a release only counts as a swipe
    /// while it is set.
    /// </summary>
    private bool touching;

    /// <summary>
    /// Seconds since the current swipe began, advanced in FixedUpdate; the normal control mode
    /// shortens the shot the longer the swipe takes.
    /// </summary>
    private float totalTime;

    /// <summary>
    /// Direction of the next dangle: false dangles left, true dangles right and then snaps the puck
    /// back.
    /// </summary>
    private bool left;

    /// <summary>
    /// Set while a reset runs so a second delayed reset exits at once; resets with zero wait ignore
    /// it.
    /// </summary>
    private bool currentlyResetting;

    private TimeManager timeManager;

    public NewPlayerControl player;

    private bool shotTaken;

    /// <summary>
    /// Marks that this shot already scored, so further goal triggers add no points and reset
    /// records no miss.
    /// </summary>
    private bool inGoal;

    /// <summary>
    /// True for the puck owned by the other client in a network match; it takes no input, scores
    /// nothing and only replays received shots.
    /// </summary>
    private bool oppPuck;

    //max velocities
    private float maxXVelocity = 10.0f;
    /// <summary>
    /// Limits for the swipe force: x is clamped to ±10, y to [7, 20], and easy mode scales z from
    /// 40.
    /// </summary>
    private float maxYVelocity = 20.0f;
    private float maxZVelocity = 40.0f;
    /// <summary>
    /// Local offset of the puck under player.puck_node while it rests on the stick.
    /// </summary>
    private Vector3 puckStartPos = new Vector3(-0.025f, -0.025f, 0);
    private PhotonView photonView;
    private Vector3 correctPlayerPos;
    private Quaternion correctPlayerRot;
    private Vector3 correctPlayerVel;
    private Vector3 correctPlayerAng;

    private List<GameObject> obstacles;

    /// <summary>
    /// Handoff from processSwipe or networkShot to FixedUpdate so the impulse lands on a physics
    /// step; forceToShootWith also stays set as the identity of the current shot for sync checks.
    /// </summary>
    private bool shotQueuedToTake;
    private Vector3 forceToShootWith;

    //puck data
    private ArrayList puckDataArray = new ArrayList();
    /// <summary>
    /// Seconds of physics time between state snapshots during a flight.
    /// </summary>
    private float syncCounterValue = 0.1f;
    private float syncCounter;
    /// <summary>
    /// Flight time since the shot, advanced in Update while puckInAir and stored in each snapshot
    /// as its timestamp.
    /// </summary>
    private float elapsedTime;
    public bool puckInAir;
    /// <summary>
    /// A received snapshot is applied when its timestamp is within this many seconds of the local
    /// flight time.
    /// </summary>
    private float timeRange = 0.035f;
    /// <summary>
    /// True on the client that shot, which sends snapshots; false on the receiving client, which
    /// applies them.
    /// </summary>
    private bool isPlayerShootingPuck;

    //sounds
    private float lastSoundTime;
    /// <summary>
    /// Ground hit sounds closer together than this many seconds of level time are dropped.
    /// </summary>
    private float minSoundInterval = 0.1f;
	
	void Awake() {
		Debug.Log("Puck is created");
	}

	// Use this for initialization
	void Start () 
	{
		initialized = false;

		left = false;

        photonView = GetComponent<PhotonView>();

        // In a network match the puck whose PhotonView belongs to the other player gets oppPuck
        // true; offline every puck is local.
        oppPuck = MultiplayerMGR.instance.inGame && MultiplayerMGR.instance.mode == MultiplayerMGR.NETWORK
                    && !photonView.isMine;

        Debug.Log("Setting oppPuck: " + oppPuck + ". " + MultiplayerMGR.instance.inGame + (MultiplayerMGR.instance.mode == MultiplayerMGR.NETWORK) + !photonView.isMine);

		// Provisional origin, used until the first reset replaces it with the puck's actual
		// position on the stick.
		startPosn = new Vector3(-98f, .3f, -70.2f);
		
	}
	
	// Update is called once per frame
	void Update () 
	{
        if (puckInAir)
        {
            elapsedTime += Time.deltaTime;
        }

		// One-time placement on the first frame, the same steps as at the end of reset: stop the
		// body, parent it to the stick's puck node and set its local pose and scale.
		if(!initialized)
		{
			initialized = true;

            GetComponent<Rigidbody>().velocity = Vector3.zero;
            GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
            transform.parent = player.puck_node;
            transform.localPosition = puckStartPos;
            transform.localRotation = player.puck_node.localRotation;
            transform.localScale = new Vector3(0.463f,0.463f,0.463f);

			GameObject camRef = GameObject.FindGameObjectWithTag("FollowCamera");
			// The cameras and TimeManager are only looked up when a FollowCamera-tagged object
			// exists.
			if(camRef)
			{
				followCam = (Camera)camRef.GetComponent("Camera");
				followCam.enabled = false;
				behindCam = (Camera)Camera.main.GetComponent("Camera");
				behindCam.enabled = true;

                timeManager = GameObject.Find("TimeManager").GetComponent<TimeManager>();
			}
        }

        // Swipes are accepted only on the local player's turn with the local puck, with no pause,
        // game over or popup screen showing and, during a match, no goal celebration running.
        bool isPlayerTurn = !Pause.paused && !Singleton<GameOverManager>.Instance.isDisplayed
                                && !NetworkGameOverManager.show && !PopupUI.show
                                && MultiplayerMGR.instance.myTurn && !oppPuck
                                && (!MultiplayerMGR.instance.inGame || (MultiplayerMGR.instance.inGame && !ScoreManager.showCelly ) );

        // Mouse input stands in for touch only when running in the macOS editor.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            // A swipe must start inside the region CheckPosition allows for the chosen hand;
            // starting one resets the swipe timer.
            if (isPlayerTurn && Input.GetMouseButtonDown(0)
                && CheckPosition(Input.mousePosition))
            {
                touchStart = Input.mousePosition;
                totalTime = 0f;
                touching = true;
            }



            if (isPlayerTurn && Input.GetMouseButtonUp(0) && touching)
            {
                touching = false;
                touchEnd = Input.mousePosition;
                StartCoroutine(processSwipe());
            }
        }

        if (isPlayerTurn && Input.touchCount > 0)
        {
            // Only the first touch is tracked.
            Touch touch = Input.touches[0];
            if (touch.phase == TouchPhase.Began && CheckPosition(touch.position))
            {
                touchStart = touch.position;
                totalTime = 0f;
                touching = true;
            }
            else if (isPlayerTurn && touching && (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled))
            {
                touching = false;
                touchEnd = touch.position;

                StartCoroutine(processSwipe());
            }
        }



    }

    void FixedUpdate()
    {
        // Consumed once: plays the shot animation and sound, applies the force as an impulse, and
        // starts a fresh sync history and flight clock.
        if (shotQueuedToTake)
        {
            shotQueuedToTake = false;

            player.Shoot();
            SoundManager.instance.Play("shoot");

            GetComponent<Rigidbody>().AddForce(forceToShootWith, ForceMode.Impulse);

            ResetPuckSync();
            puckInAir = true;
            shotTaken = true;
        }

        if (puckInAir)
        {
            UpdatePuckSync();
        }

		totalTime += Time.deltaTime;

		// In flight, the aiming power-up pulls the puck 10% of the way toward a point 0.5 above
		// the goal on each step once within 7 units, and stops pulling inside 0.75. Otherwise wind
		// is applied as an impulse on every step, in full above y = 1 and at half strength nearer
		// the ground.
		if(hasMoved())
		{
			GameObject goal = LevelSettings.instance.goalScript.gameObject;
			float goalY = goal.transform.position.y;
            float dist = Vector3.Distance(goal.transform.position, transform.position);

			if(gongerVisionActive && dist < 7f && dist > 0.75f)
			{
                float zOffset = 0.3f;
                //offset the net so the puck doesn't float through it when we get too close
                if (LevelSettings.instance.goalScript == LevelSettings.instance.canScript)
                {
                    zOffset = -0.4f;
                }
                Vector3 newPos = new Vector3(goal.transform.position.x, goalY + 0.5f, goal.transform.position.z + zOffset);
                transform.position = Vector3.Lerp(transform.position, newPos, 0.1f);
			}
            else if (transform.position.y > 1f)
            {
                GetComponent<Rigidbody>().AddForce(LevelSettings.instance.wind, ForceMode.Impulse);
            }
            else
            {
                GetComponent<Rigidbody>().AddForce(LevelSettings.instance.wind/2f, ForceMode.Impulse);
            }
		}	

		// A puck that has left its start and that stationary() reports as settled is reset after 1
		// s.
		if(hasMoved() && stationary())
		{	
			float diffZ = GetComponent<Rigidbody>().position.z - startPosn.z;
			if(diffZ > 0)
			{	
				puckInAir = false;
				StartCoroutine("reset", 1f);
			}
		}

        // A puck that falls below y = -10 resets without delay.
        if (GetComponent<Rigidbody>().position.y < -10f && hasMoved())
        {
            puckInAir = false;
            StartCoroutine("reset", 0f);
        }

		// Leaving the play area resets after 1 s: either more than 1 unit beyond the goal's z, or
		// more than w sideways from it, where w is 10, or 15 on pro level 1. Example: with the
		// goal at x = 0, a puck at x = 12 resets on a normal level but not on pro level 1.
		if(LevelSettings.instance != null && LevelSettings.instance.goalScript != null)
		{
            int w = 10;
            if (ProLevel.instance && ProLevel.instance.proLevelNumber == 1)
            {
                w = 15;
            }
			if( ((GetComponent<Rigidbody>().position.z > 
			      (LevelSettings.instance.goalScript.transform.position.z + 1f) ) // Outside the bounds of the goal
                || (Mathf.Abs(GetComponent<Rigidbody>().position.x - LevelSettings.instance.goalScript.transform.position.x) > w)))
			{
			StartCoroutine("reset", 1f);
			}
		
		
		}
	}
	
	
	
	
	/// <summary>
	/// The owner sends position then rotation; the receiver reads them in the same order into the
	/// correct* fields.
	/// </summary>
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
		if(stream.isWriting){
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
		}else{
			correctPlayerPos = (Vector3)stream.ReceiveNext();
			correctPlayerRot = (Quaternion)stream.ReceiveNext();
		}
	}

	/// <summary>
	/// Compares each component of the normalized velocity with 0.15.
	/// </summary>
	public bool stationary()
	{
		return (GetComponent<Rigidbody>().velocity.normalized.x < .15) && 
		       (GetComponent<Rigidbody>().velocity.normalized.y < .15) && 
		       (GetComponent<Rigidbody>().velocity.normalized.z < .15);
	}
	
	/// <summary>
	/// True once the puck is more than 1 unit past startPosn along z, e.g. z &gt; -69.2 with the
	/// first start position; this separates a puck on the stick from one in flight.
	/// </summary>
	public bool hasMoved()
	{
		return startPosn.z + 1f < transform.position.z;
	}
	
	/// <summary>
	/// Ends a shot and returns the puck to the stick after waiting wait seconds; shots, goals,
	/// settling, falls, bounds checks and backward swipes all end here.
	/// </summary>
	public IEnumerator reset(float wait)
	{
        // While one reset runs, later delayed calls are dropped, but a call with zero wait still
        // goes through.
        if(currentlyResetting && wait > 0f)
        {
            yield break;
        }

        currentlyResetting = true;

        yield return new WaitForSeconds(wait);

        // For the opponent's puck, waits each physics step until MultiplayerMGR.gotShot is set.
        if (initialized && oppPuck)
        {
			while (!MultiplayerMGR.instance.gotShot)
            {
                yield return new WaitForFixedUpdate();
            }
        }

		puckInAir = false;

		MultiplayerMGR.instance.gotShot = false;

        // In a network match only one side resets the level per shot: the host after the
        // opponent's shot, the other client after its own. Offline, every shot resets it.
        if (MultiplayerMGR.instance.inGame && MultiplayerMGR.instance.mode == MultiplayerMGR.NETWORK)
        {
            if (oppPuck && MultiplayerMGR.instance.host)
            {
                StartCoroutine(LevelSettings.instance.reset());
            }
            if (!oppPuck && !MultiplayerMGR.instance.host)
            {
                StartCoroutine(LevelSettings.instance.reset());
            }
        }
        else
        {
            StartCoroutine(LevelSettings.instance.reset());
        }

        // The shooter tells the other client its shot is over.
        if (MultiplayerMGR.instance.inGame && !oppPuck && initialized)
        {
            MultiplayerMGR.instance.sendShotOver();
        }
        // Trail width 0 hides the trail while the puck jumps back; timeAndEnable restores it 0.5 s
        // later.
        GetComponent<TrailRenderer>().startWidth = 0f;
		
		behindCam.enabled = true;
		followCam.transform.rotation = behindCam.transform.rotation;
		followCam.transform.position = behindCam.transform.position;
		followCam.enabled = false;
		
		
		// After a goal the player celebrates, and network matches hold the reset 5 s longer so the
		// celebration plays out.
		if (ScoreManager.showCelly)
		{
			//Celly!
			player.Celly();

            if (MultiplayerMGR.instance.inGame && MultiplayerMGR.instance.mode == MultiplayerMGR.NETWORK)
            {
                yield return new WaitForSeconds(5f);
            }
			ScoreManager.showCelly = false;

		}

		// A local shot that never reached the goal counts as a miss.
		if (!oppPuck && !inGoal) 
		{
			ScoreManager.Miss ();
		}

		inGoal = false;

        left = false;

        // The client that resets the level also checks for game over while time remains. Then the
        // turn passes: ending the opponent's shot gives this client the turn, and ending its own
        // takes the turn away.
        if (MultiplayerMGR.instance.inGame && MultiplayerMGR.instance.mode == MultiplayerMGR.NETWORK)
        {
            if ((!oppPuck && !MultiplayerMGR.instance.host && NetworkTimer.timeRemaining > 0) ||
                (oppPuck && MultiplayerMGR.instance.host && NetworkTimer.timeRemaining > 0))
            {
                StartCoroutine(NetworkGameOverManager.CheckOver());
            }

            if (oppPuck)
            {
                MultiplayerMGR.instance.myTurn = true;
            }
            else if (MultiplayerMGR.instance.inGame && !oppPuck)
            {
                MultiplayerMGR.instance.myTurn = false;
            }
        }



        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

        transform.parent = player.puck_node;
        transform.localPosition = puckStartPos;
        transform.localRotation = player.puck_node.localRotation;
        transform.localScale = new Vector3(0.463f,0.463f,0.463f);

        // The new start position makes hasMoved and the goal distance measure from the puck's spot
        // on the stick.
        startPosn = transform.position;

        // Drops leftover snapshots and the power-up glow from the finished shot.
        ResetPuckSync();
        StartCoroutine(timeAndEnable());

        if (gongerGlow)
        {
            Destroy(gongerGlow);
        }

        // Clearing the flag and stopping coroutines named reset cancels any other pending delayed
        // reset, e.g. the 3 s fallback queued at the shot when a goal has already reset the puck.
        currentlyResetting = false;
        StopCoroutine("reset");
        yield return null;
	}

    IEnumerator timeAndEnable()
    {
        yield return new WaitForSeconds(0.5f);
        GetComponent<TrailRenderer>().startWidth = 0.2f;
    }
	
	/// <summary>
	/// Turns the finished swipe into an action based on its screen delta; vertical movement under
	/// 60 pixels does nothing.
	/// </summary>
	IEnumerator processSwipe()
	{
		Vector3 diff = touchEnd - touchStart;	
		if(Mathf.Abs(diff.y) < 60)
		{
			yield return null;
		}
		else 
		{
            // A swipe whose direction is less than half upward is not a shot. In flight it resets
            // at once unless a goal was scored; on the stick it plays a dangle. Example: a delta
            // of (100, 80) has normalized y 0.62 and shoots, while (200, 80) has 0.37 and dangles.
            if (diff.normalized.y < .5)
            {
                if (hasMoved())
                {
                    if (!ScoreManager.goal)
                    {
                        StartCoroutine("reset", 0f);
                    }
                    else
                    {
                        Debug.Log("ScoreManager Goal");
                    }
                }
                else
                {
                    if (!left)
                    {
                        SoundManager.instance.Play("dangle");
                        player.DangleLeft();
                        left = true;
                    }
                    else
                    {
                        SoundManager.instance.Play("dangle");
                        player.DangleRight();
                        left = false;
                        // After the right dangle the puck returns to its resting pose on the node.
                        yield return new WaitForSeconds(.3f);
                        transform.localRotation = player.puck_node.localRotation;
                        transform.localPosition = puckStartPos;
                    }
                }
            }
            else if (!hasMoved())
            {
                Vector3 force = Vector3.zero;
                // Power-up aim ignores the swipe and launches at 20° so the puck would return to
                // launch height at the goal's distance d under gravity 9.8 with no drag: vz = d /
                // sqrt(tan20° · d / 4.9) and vy = tan20° · vz. Example: d = 20 gives vz ≈ 16.4 and
                // vy ≈ 6.0.
                if (gongerVisionActive)
                {
                    GameObject goal = LevelSettings.instance.goalScript.gameObject;
                    float distanceToGoal = Vector3.Distance(gameObject.transform.position, goal.transform.position);

                    float degrees = 20;
                    float radians = Mathf.Deg2Rad * degrees;



                    force.z = distanceToGoal / Mathf.Sqrt(Mathf.Abs((Mathf.Tan(radians) * distanceToGoal) / -4.9f));
                    force.y = (Mathf.Tan(radians) * force.z);

                    // Wind is scaled by 45 and countered over the flight time t = d / vz in both x
                    // and y. Example: wind.x 0.02 with t ≈ 1.22 gives force.x ≈ -0.55.
                    Vector3 wind = LevelSettings.instance.wind * 45f;
                    if (wind.x != 0f)
                    {
                        float time = distanceToGoal / force.z;
                        force.x = -(wind.x * time) / 2f;
                    }
                    if (wind.y != 0f)
                    {
                        float time = distanceToGoal / force.z;
                        force.y += -(wind.y * time) / 2f;
                    }

                    // Rotates the force about y from +z toward the goal. The cross product's y
                    // equals minus the direction's x, so a goal to the left gives a negative
                    // angle.
                    Vector3 direction = goal.transform.position - transform.position;
                    direction.Normalize();
                    Vector3 zAxis = new Vector3(0, 0, 1);
                    float yRotation = Vector3.Angle(direction, zAxis);

                    Vector3 cross = Vector3.Cross(direction, zAxis);
                    if (cross.y > 0)
                    {
                        yRotation = -yRotation;
                    }

                    force = Quaternion.Euler(0, yRotation, 0) * force;
                    // Zero drag keeps the flight on the computed arc.
                    GetComponent<Rigidbody>().drag = 0f;
                    GetComponent<Rigidbody>().angularDrag = 0f;

                    GetComponent<Rigidbody>().velocity = force;
                }
                else
                {
                    // Easy control: forward force grows with swipe height as a share of the
                    // screen. Example: 500 pixels on a 1000-pixel screen gives z = 20 and y =
                    // clamp(13.2, 7, 20) = 13.2.
                    if (PlayerPrefs.GetString("Control") == "easy")
                    {
                        force.x = diff.normalized.x * 10f;
                        force.y = diff.y / 30f;
                        force.z = diff.y / 20f;
                        force.z = maxZVelocity * (diff.y / Screen.height);
                        force.y = Mathf.Clamp((force.z * 0.66f), 7f, maxYVelocity);
                        force.x = Mathf.Clamp(force.x, -maxXVelocity, maxXVelocity);
                    }
                    else
                    {
                        // Normal control: sideways force follows the swipe direction and lift the
                        // swipe height, e.g. 300 pixels gives y ≈ 11.8. Forward force falls with
                        // swipe time: 0.25 s gives (32 - 25) · 1.5 = 10.5, and anything under 0.12
                        // s caps at 30.
                        force.x = diff.normalized.x * 10f;
                        force.y = diff.y / 25.5f;

                        //scale the forward force down the longer the swipe took
                        force.z = (32f - Mathf.Clamp((totalTime * 100f), 0f, 30f)) * 1.5f;

                        force.y = Mathf.Clamp(force.y, 7f, maxYVelocity);
                        force.z = Mathf.Clamp(force.z, -30f, 30f);
                        force.x = Mathf.Clamp(force.x, -maxXVelocity, maxXVelocity);
                    }

                    GetComponent<Rigidbody>().drag = 0.1f;
                    GetComponent<Rigidbody>().angularDrag = 0.05f;

                    //Adds a little bit of extra force
                    force *= 1.15f;

                    // The force is built in camera space and turned into world space by the behind
                    // camera's rotation.
                    force = behindCam.transform.rotation * force;
                }

                // Copies the behind camera's pose to the follow camera before switching, so the
                // view does not jump.
                behindCam.enabled = true;

                followCam.transform.rotation = behindCam.transform.rotation;
                followCam.transform.position = behindCam.transform.position;
                followCam.enabled = false;
                behindCam.enabled = false;

                followCam.enabled = true;
                followCam.GetComponent<Follow>().puckControl = this;

                // The other client replays the same force through networkShot.
                if (MultiplayerMGR.instance.inGame && MultiplayerMGR.instance.mode == MultiplayerMGR.NETWORK)
                {
                    Debug.Log("Sending networkShot");
                    photonView.RPC("networkShot", PhotonTargets.Others, force);
                }

                // Fallback: the shot ends 3 s after release unless another reset has already run.
                StartCoroutine("reset", 3f);
				
                player.Shoot();
                isPlayerShootingPuck = true;


                // Velocity is cleared and the force queued; FixedUpdate applies it as an impulse
                // on the next physics step.
                GetComponent<Rigidbody>().velocity = Vector3.zero;
                GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

                shotQueuedToTake = true;
                forceToShootWith = force;
                ScoreManager.showCelly = false;

                // Each shot starts a new Everyplay recording, stopping any running one first.
                if (Everyplay.IsRecording())
                {
                    Everyplay.StopRecording();
                }

                Everyplay.StartRecording();
            }
        }
		

	}
	
	/// <summary>
	/// Runs on the receiving client. It replays the opponent's shot with the same force, follows it
	/// with the follow camera, marks this client as the receiver of snapshots, and allows 5 s
	/// before resetting.
	/// </summary>
	[PunRPC]
	void networkShot(Vector3 f)
    {

		isPlayerShootingPuck = false;
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		behindCam.enabled = false;
		followCam.enabled = true;
		followCam.GetComponent<Follow>().puckControl = this;
		StartCoroutine("reset", 5.0f);
		Debug.Log("Reset called from networkshot");

        shotQueuedToTake = true;
        forceToShootWith = f;
    }

    /// <summary>
    /// Starts a new shot's history by clearing buffered snapshots and the flight clock.
    /// </summary>
    private void ResetPuckSync()
    {
        puckDataArray = new ArrayList();
        elapsedTime = 0.0f;
    }
    /// <summary>
    /// Every 0.1 s of flight the shooter sends a snapshot and the receiver applies buffered ones;
    /// nothing happens until Update has advanced elapsedTime past 0.
    /// </summary>
    private void UpdatePuckSync()
    {
        if (elapsedTime > 0)
        {
            syncCounter -= Time.deltaTime;
            if (syncCounter < 0)
            {
                syncCounter = syncCounterValue;

                if (isPlayerShootingPuck)
                {
                    SendPuckState();
                }
                else
                {
                    SyncPuckState();
                }
            }
        }
    }


    /// <summary>
    /// Applies each buffered snapshot stamped within 0.035 s of the local flight time: it blends
    /// position 25% toward the snapshot and copies velocity, spin and rotation. Older snapshots are
    /// dropped and newer ones kept. Example: at 0.50 s, snapshots at 0.52, 0.40 and 0.60 are
    /// applied, dropped and kept.
    /// </summary>
    private void SyncPuckState()
    {
        //have a temporary delete all array
        ArrayList deleteArray = new ArrayList();
        PuckData puckData;
        Rigidbody rigidBody = GetComponent<Rigidbody>();
        for (int index = 0; index < puckDataArray.Count; index++)
        {
            puckData = (PuckData)puckDataArray[index];
            if (Mathf.Abs(elapsedTime - puckData.elapsedTime) < timeRange)
            {
                //its within the perfect range, so set its position to this position
                rigidBody.position = Vector3.Lerp(rigidBody.position, puckData.pos, 0.25f);
                rigidBody.velocity = puckData.velo;
                rigidBody.angularVelocity = puckData.angleVelo;
                rigidBody.rotation = puckData.rotation;
                deleteArray.Add(puckData);
            }
            else if (puckData.elapsedTime < elapsedTime)
            {
                //we have this history puck for some reason, so delete it
                deleteArray.Add(puckData);
            }
        }

        //now delete all unneccessary data
        for (int index = 0; index < deleteArray.Count; index++)
        {
            // Removal happens after the scan so the list is not changed while it is being indexed.
            puckData = (PuckData)deleteArray[index];
            puckDataArray.Remove(puckData);
        }


    }

    /// <summary>
    /// Packs the shooter's state in the fixed order that networkSync unpacks; the shot force
    /// travels with it to tag which shot it belongs to.
    /// </summary>
    private void SendPuckState()
    {
        Rigidbody rigidBody = GetComponent<Rigidbody>();
        PuckData puckData = new PuckData();
        puckData.pos = rigidBody.position;
        puckData.velo = rigidBody.velocity;
        puckData.angleVelo = rigidBody.angularVelocity;
        puckData.rotation = rigidBody.rotation;
        puckData.elapsedTime = elapsedTime;
        puckData.forceToShootWith = forceToShootWith;
        object[] netPuckData = new object[] {puckData.pos, puckData.velo, puckData.angleVelo, puckData.rotation, puckData.elapsedTime, puckData.forceToShootWith};
        if (MultiplayerMGR.instance.inGame && MultiplayerMGR.instance.mode == MultiplayerMGR.NETWORK)
        {
            photonView.RPC("networkSync", PhotonTargets.Others, netPuckData);
        }
    }

    [PunRPC]
    void networkSync(object[] puckData)
    {
        //we have get the data and prepare it for the next frame update that this player will take
        PuckData newPuckData = new PuckData();
        newPuckData.pos = (Vector3)puckData[0];
        newPuckData.velo = (Vector3)puckData[1];
        newPuckData.angleVelo = (Vector3)puckData[2];
        newPuckData.rotation = (Quaternion)puckData[3];
        newPuckData.elapsedTime = (float)puckData[4];
        newPuckData.forceToShootWith = (Vector3)puckData[5];
        // Snapshots whose force differs from the current shot's force belong to another shot and
        // are not buffered.
        if (forceToShootWith == newPuckData.forceToShootWith)
        {
            puckDataArray.Add(newPuckData);
        }
        else
        {
            Debug.Log("Error Old Puck Data");
        }
    }

	void OnCollisionEnter(Collision collision)
	{
		// Plays the ground hit sound at most once per 0.1 s.
		if(collision.collider.CompareTag("Ground") && ( ( (Time.timeSinceLevelLoad - lastSoundTime) > minSoundInterval)))
		{
			lastSoundTime = Time.timeSinceLevelLoad;
			
			SoundManager.instance.Play("ground");
		}
	}
	
	/// <summary>
	/// Triggers are told apart by object name; only the local puck changes scores.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		if(other.name == "Post")
		{
			SoundManager.instance.Play("post");
            // Hitting a post sets hitPost and adds 10 to TimeManager's score.
            if (!oppPuck)
            {
                ScoreManager.hitPost = true;
                timeManager.Score(10);
            }
		}
		else if (other.name == "Snow")
		{
			SoundManager.instance.Play("snow");
		}
		else if (other.name == "CanSound")
		{
            if (!oppPuck)
            {
                ScoreManager.hitCan = true;
            }
			SoundManager.instance.Play("can");
		}
		else if (other.name == "Goal_Box" || other.name == "Mesh_Goal")
		{
			// Only the first goal entry per shot scores; reset clears inGoal.
			if(!oppPuck && !inGoal)
			{
				inGoal = true;
				SoundManager.instance.Play("goal");
				SoundManager.instance.Play("yay");
				LevelSettings.instance.netScript.Animate();
				
				Singleton<PowerupManager>.Instance.JustScored();
				
                // Points equal the rounded z distance from the shot's start to the goal, e.g.
                // start z -70.2 and goal z -40 give 30. If the CanSound trigger was hit earlier,
                // ScoreManager.score also gains 100 and TimeManager gets 100 instead of the
                // distance.
                int scoreToAdd = Mathf.RoundToInt(Mathf.Abs(LevelSettings.instance.goalScript.transform.position.z - startPosn.z));
                if (ScoreManager.hitCan)
                {
                    ScoreManager.score += 100;
                    ScoreManager.canMade = true;
                    timeManager.Score(100);
                }
                else
                {
                    timeManager.Score(scoreToAdd);
                }
                ScoreManager.Score(scoreToAdd, LevelSettings.instance.obstacleScript.ActiveObstacles());

			}

			// Any puck entering the goal, local or the opponent's, resets after 1 s.
			StartCoroutine("reset", 1f);
		}
	}

    /// <summary>
    /// Left-handed players must start swipes in the left 70% of the screen, others in the right
    /// 70%; with integer math, a 1000-pixel width gives limits of 700 and 300.
    /// </summary>
    private bool CheckPosition(Vector2 posn)
    {
        if(PlayerPrefs.GetInt("Lefthanded") == 1)
        {
            return posn.x < ((Screen.width * 7) / 10);
        }
        else
        {
            return posn.x > ((Screen.width * 3) / 10);
        }
    }

    /// <summary>
    /// Works only before the shot and when the power-up is not already active: it attaches the glow
    /// to the puck and disables obstacle colliders, and returns whether it did so.
    /// </summary>
    public bool ActivateGongerVision()
    {
        if (!gongerVisionActive && !hasMoved())
        {
            gongerGlow = Instantiate(Resources.Load("GongerVision")) as GameObject;
            gongerGlow.transform.parent = transform;
            ToggleObstacleColliders(false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Finds all Obstacle-tagged objects again on each call and switches the first collider
    /// GetComponentInChildren returns for each, which may be on the object itself.
    /// </summary>
    public void ToggleObstacleColliders(bool toggle)
    {
        obstacles = new List<GameObject>(GameObject.FindGameObjectsWithTag("Obstacle"));
        foreach(GameObject obst in obstacles)
        {
            Collider c = obst.GetComponentInChildren<Collider>();
            c.enabled = toggle;
        }

    }
}
