/*
 * Persistent audio service reached through the static instance. Start loads every clip from
 * Resources/Sounds, groups the crowd clips into random pools and starts the menu music on the
 * attached AudioSource. Update applies the music mute preference each frame and changes the
 * ambient track whenever ScoreManager.lastLevel changes. Play fires named one-shot effects at a
 * fixed world point, and only while the sound-effects preference allows it.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so calls to Play made before this object's Start has run would find it null.
    /// </summary>
    public static SoundManager instance;
    
    AudioClip menuMusic;
    AudioClip lotMusic;
    AudioClip winterMusic;
    AudioClip waterMusic;
    AudioClip stormMusic;
    AudioClip shootSound;
    AudioClip dangleSound;
    AudioClip goalSound;
    AudioClip postSound;
    AudioClip groundSound;
    AudioClip canSound;
    AudioClip snowSound;
    AudioClip beepSound;
    AudioClip boo1Sound;
    AudioClip boo2Sound;
    AudioClip missBuzzerSound;
    AudioClip yay1Sound;
    AudioClip yay2Sound;
    AudioClip yay3Sound;
    AudioClip yay4Sound;
    AudioClip buoySound;
    AudioClip platformSound;
    AudioClip splashSound;
    AudioClip buzzSound;

    /// <summary>
    /// Random pools: "yay" draws from four crowd clips, "boo" from two boo clips plus the miss
    /// buzzer.
    /// </summary>
    AudioClip [] yays;
    AudioClip [] boos;

    /// <summary>
    /// Last level name that Update reacted to; starting at "none" makes the first Update compare
    /// against the current lastLevel.
    /// </summary>
    string previousLoaded;

    /// <summary>
    /// Music only; one-shot effects go through AudioSource.PlayClipAtPoint, so they don't stop the
    /// music.
    /// </summary>
    private AudioSource musicPlayer;


    // Use this for initialization
    void Start()
    {
        instance = this;
        // Keeps the same instance, and the music playing, across scene loads.
        DontDestroyOnLoad(gameObject);

        menuMusic = Resources.Load("Sounds/Title_Music") as AudioClip;
        lotMusic = Resources.Load("Sounds/Ambient_Parking_Lot") as AudioClip;
        winterMusic = Resources.Load("Sounds/Ambient_Winter") as AudioClip;
        waterMusic = Resources.Load("Sounds/Ambient_Waves") as AudioClip;
        stormMusic = Resources.Load("Sounds/Ambient_Storm") as AudioClip;
        shootSound = Resources.Load("Sounds/Shoot") as AudioClip;
        dangleSound = Resources.Load("Sounds/Dangle") as AudioClip;
        goalSound = Resources.Load("Sounds/Goal") as AudioClip;
        postSound = Resources.Load("Sounds/Puck_Hit_Post") as AudioClip;
        groundSound = Resources.Load("Sounds/Puck_Hits_Ground") as AudioClip;
        canSound = Resources.Load("Sounds/Puck_Hit_Trashcan") as AudioClip;
        snowSound = Resources.Load("Sounds/Puck_Hits_Snow") as AudioClip;
        beepSound = Resources.Load("Sounds/Countdown_Beep") as AudioClip;
        boo1Sound = Resources.Load("Sounds/Crowd_Boo") as AudioClip;
        boo2Sound = Resources.Load("Sounds/Crowd_Boo2") as AudioClip;
        missBuzzerSound = Resources.Load("Sounds/Miss_Buzzer") as AudioClip;
        yay1Sound = Resources.Load("Sounds/Crowd_Yay") as AudioClip;
        yay2Sound = Resources.Load("Sounds/Crowd_Yay2") as AudioClip;
        yay3Sound = Resources.Load("Sounds/Crowd_Yay3") as AudioClip;
        yay4Sound = Resources.Load("Sounds/Crowd_Yay4") as AudioClip;
        buoySound = Resources.Load("Sounds/Puck_Hit_Buoy") as AudioClip;
        platformSound = Resources.Load("Sounds/Puck_Hit_Platform") as AudioClip;
        splashSound = Resources.Load("Sounds/Puck_Splash") as AudioClip;
        buzzSound = Resources.Load("Sounds/Buzzer") as AudioClip;

        yays = new AudioClip[] {yay1Sound, yay2Sound, yay3Sound, yay4Sound};
        boos = new AudioClip[] {boo1Sound, boo2Sound, missBuzzerSound};

        // An AudioSource must be on the same GameObject; Start sets its clip and plays it right
        // away.
        musicPlayer = gameObject.GetComponent<AudioSource>();
        previousLoaded = "none";

        musicPlayer.clip = menuMusic;
        musicPlayer.Play();
    }

    // Update is called once per frame
    void Update()
    {
        // Music pref 1 mutes and 0 plays; this is checked every frame, so a settings change takes
        // effect at once.
        musicPlayer.mute = PlayerPrefs.GetInt("Music") == 1;

        // The track changes only when lastLevel changes, so a running track is not restarted every
        // frame.
        if (previousLoaded != ScoreManager.lastLevel)
        {
            previousLoaded = ScoreManager.lastLevel;
            if (ScoreManager.lastLevel == "Level1")
            {
                musicPlayer.clip = lotMusic;
                musicPlayer.Play();
            }
            else if (ScoreManager.lastLevel == "Level2")
            {
                musicPlayer.clip = waterMusic;
                musicPlayer.Play();
            }
            else if (ScoreManager.lastLevel == "Level4")
            {
                musicPlayer.clip = stormMusic;
                musicPlayer.Play();
            }
            else if (ScoreManager.lastLevel == "Level3" || ScoreManager.lastLevel == "Level5")
            {
                musicPlayer.clip = winterMusic;
                musicPlayer.Play();
            }
            else if (ScoreManager.lastLevel == "ProLevel1")
            {
                Debug.Log("Test");
                musicPlayer.clip = winterMusic;
                musicPlayer.Play();
            }
            else
            {
                // The menu music restarts only when another clip is loaded; e.g. after Setup sets
                // lastLevel to "0" the menu track keeps playing without a restart.
                if (musicPlayer.clip != menuMusic)
                {
                    musicPlayer.clip = menuMusic;
                    musicPlayer.Play();
                }
            }
        }
    }

    public void Play(string sound)
    {
        // Sounds pref 0 means effects are on; any other value silences every one-shot here.
        if (PlayerPrefs.GetInt("Sounds") == 0)
        {
            // Every effect plays at the same point (-100, 0, -70); an unknown name plays nothing.
            switch (sound)
            {
                case "shoot":
                    AudioSource.PlayClipAtPoint(shootSound, new Vector3(-100, 0, -70));
                    break;
                case "dangle":
                    AudioSource.PlayClipAtPoint(dangleSound, new Vector3(-100, 0, -70));
                    break;
                case "goal":
                    AudioSource.PlayClipAtPoint(goalSound, new Vector3(-100, 0, -70));
                    break;
                case "can":
                    AudioSource.PlayClipAtPoint(canSound, new Vector3(-100, 0, -70));
                    break;
                case "post":
                    AudioSource.PlayClipAtPoint(postSound, new Vector3(-100, 0, -70));
                    break;
                case "ground":
                    AudioSource.PlayClipAtPoint(groundSound, new Vector3(-100, 0, -70));
                    break;
                case "snow":
                    AudioSource.PlayClipAtPoint(snowSound, new Vector3(-100, 0, -70));
                    break;
                case "beep":
                    AudioSource.PlayClipAtPoint(beepSound, new Vector3(-100, 0, -70));
                    break;
                case "boo":
                    // Random.Range with int bounds excludes the maximum, so the index is 0 to
                    // Length-1.
                    AudioClip booSound = boos[Random.Range(0, boos.Length)];
                    AudioSource.PlayClipAtPoint(booSound, new Vector3(-100, 0, -70));
                    break;
                case "yay":
                    AudioClip yaySound = yays[Random.Range(0, yays.Length)];
                    AudioSource.PlayClipAtPoint(yaySound, new Vector3(-100, 0, -70));
                    break;
                case "buoy":
                    AudioSource.PlayClipAtPoint(buoySound, new Vector3(-100, 0, -70));
                    break;
                case "platform":
                    AudioSource.PlayClipAtPoint(platformSound, new Vector3(-100, 0, -70));
                    break;
                case "splash":
                    AudioSource.PlayClipAtPoint(splashSound, new Vector3(-100, 0, -70));
                    break;
                case "buzz":
                    AudioSource.PlayClipAtPoint(buzzSound, new Vector3(-100, 0, -70));
                    break;
            }
        }
    }
}
