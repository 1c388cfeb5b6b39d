/*
 * Drives a pooled road hazard each frame once the game has started, with behaviour chosen by type.
 * Cars and wagons roll a spawn chance once per enable, then either cruise at the player's base
 * speed or cross the road and brake to rest at xStopPos. Birds fly forward while the player is
 * near, and ComeFromBehind objects overtake the player and deactivate 400 units ahead. OnEnable
 * starts WaitForEnable, which resets flags, speed and audio for each reuse. OnDisable puts the
 * object back at oriPos or, for ComeFromBehind, into the platform generator's enemy cache.
 */
using UnityEngine;
using System.Collections;

public class EnemyControl : MonoBehaviour
{
    private const float BIRD_SPEED = 70;
    /// <summary>
    /// Distances in world units to the player: non-crossing vehicles start moving within 250,
    /// crossing vehicles within 150, and braking begins 10 units before xStopPos.
    /// </summary>
    private const int DISTANCE_TO_RUN_CAR = 250;
    private const int DISTANCE_TO_CROSS_CAR = 150;
    private const int DISTANCE_TO_SLOWDOWN = 10;

    public EnemyType type;
    /// <summary>
    /// Forward speed for crossing vehicles and birds; 50 is only the starting value, since
    /// WaitForEnable overwrites it per type and braking lowers it.
    /// </summary>
    private float speed = 50;

    public PlayerControl player;
    public bool isInScene;
    public bool isCrossRoad;

    public ParticleSystem smoke;
    public GameObject rendererObj;

    public bool isOnRoadPlatform;

    private Vector3 stPoint;
    private bool canMove;

    private bool isWaiting;

    private bool canPlayMusic;

    /// <summary>
    /// Set true on each enable for cars and birds; a crossing vehicle clears it when braking
    /// begins, so the stop check fires once.
    /// </summary>
    public bool carFlag = true;

    /// <summary>
    /// For crossing vehicles true means the braking phase; for birds true freezes forward motion.
    /// </summary>
    public bool isCrash;

    public Vector3 oriPos;

    /// <summary>
    /// Local x where a crossing vehicle comes to rest; its sign decides which side counts as
    /// reached in the braking check.
    /// </summary>
    public float xStopPos;

    public GameObject dustEff;

    private bool isShown;

    void Awake()
    {
        oriPos = transform.localPosition;
    }

    // Use this for initialization
    void Start()
    {
        player = PlayerControl.instance;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameController.instance.isGameStart)
        {
            switch (type)
            {
                case EnemyType.BubbleCar:
                case EnemyType.PumpkinWagon:
                    // Random.Range(0, 100) yields 0 to 99, so a rate of 30 keeps the vehicle on
                    // rolls 0 through 29, about 30 in 100.
                    if (!isShown)
                    {
                        float rate = ConfigGameplay.instance.curRateFallingTree;
                        int rad = UnityEngine.Random.Range(0, 100);
                        isShown = true;
                        if (rad >= 0 && rad < rate)
                        {
                            gameObject.SetActive(true);
                        }
                        else
                        {
                            // Deactivating fires OnDisable, which restores oriPos, and the break
                            // skips all movement this frame.
                            gameObject.SetActive(false);
                            break;
                        }
                    }

                    // Non-crossing vehicles move with the traffic at the player's base speed once
                    // within 250 units; all other cases fall to the crossing logic.
                    if (!isCrossRoad && Vector3.Distance(transform.position, player.transform.position) <= DISTANCE_TO_RUN_CAR)
                    {
                        transform.position += PlayerControl.instance.directMove.oriSpeed * transform.forward * Time.deltaTime;
                        if (carFlag)
                        {
                            carFlag = false;
                        }
                    }
                    else
                    if (Vector3.Distance(transform.position, player.transform.position) <= DISTANCE_TO_CROSS_CAR)
                    {
                        if (!isCrash)
                        {
                            transform.position += speed * transform.forward * Time.deltaTime;

                            if (carFlag)
                            {
                                // The sign of the rotation's y component picks the approach: with
                                // negative y braking starts once local x drops to xStopPos + 10,
                                // with positive y once it rises to xStopPos - 10.
                                if (transform.localRotation.y < 0 && transform.localPosition.x <= xStopPos + DISTANCE_TO_SLOWDOWN
                                    || transform.localRotation.y > 0 && transform.localPosition.x >= xStopPos - DISTANCE_TO_SLOWDOWN)
                                {
                                    isCrash = true;
                                    carFlag = false;
                                }
                            }
                        }
                        else
                        {
                            // Each frame subtracts a thirtieth of the player's base speed. With
                            // base 90 the start speed is 70 and the step 3: 70, 67 … 1, then -2 is
                            // reset to 10, so the vehicle creeps on until it passes xStopPos and
                            // speed is pinned at 0. A step landing exactly on 0 also ends
                            // movement.
                            if (speed > 0)
                            {
                                transform.position += speed * transform.forward * Time.deltaTime;
                                speed -= PlayerControl.instance.directMove.oriSpeed / 30;
                                if (speed < 0)
                                {
                                    speed = 10;
                                }

                                if (xStopPos < 0 && transform.localPosition.x <= xStopPos
                                    || xStopPos > 0 && transform.localPosition.x >= xStopPos)
                                {
                                    speed = 0;
                                }
                            }
                        }
                    }

                    if (!PlayerStats.instance.isAlive)
                    {
                        if (GetComponent<AudioSource>().isPlaying)
                        {
                            GetComponent<AudioSource>().Stop();
                        }
                    }
                    break;

                case EnemyType.Bird:
                    // Birds on a crossing start within 150 units, others within 250.
                    int noStopDistance = isCrossRoad ? DISTANCE_TO_CROSS_CAR : DISTANCE_TO_RUN_CAR;
                    if (!isCrash)
                    {
                        if (Vector3.Distance(transform.position, player.transform.position) <= noStopDistance)
                        {
                            transform.position += speed * transform.forward * Time.deltaTime;
                        }
                    }

                    // canPlayMusic limits the cry to one play per enable, on the first frame
                    // within 50 units.
                    if (Vector3.Distance(transform.position, player.transform.position) <= 50 && canPlayMusic)
                    {
                        GetComponent<AudioSource>().Play();
                        canPlayMusic = false;
                    }
                    break;

                case EnemyType.ComeFromBehind:
                    // Twice the player's current speed, so it catches up from behind and passes.
                    transform.position += player.directMove.speed * 2 * transform.forward * Time.deltaTime;

                    if (Vector3.Distance(transform.position, player.transform.position) <= 50 && canPlayMusic)
                    {
                        GetComponent<AudioSource>().Play();
                        canPlayMusic = false;
                    }

                    // Compared on z only; once 400 units ahead it deactivates and OnDisable
                    // returns it to the cache.
                    if (transform.position.z > player.transform.position.z + 400)
                    {
                        gameObject.SetActive(false);
                    }
                    break;
            }
        }
    }

    public void SetPosition()
    {
        switch (type)
        {
            case EnemyType.BubbleCar:
            case EnemyType.PumpkinWagon:
                break;

            case EnemyType.Bird:
                break;
        }
    }

    /// <summary>
    /// Runs on each enable: polls every 0.1 s until GameController exists, matches the
    /// AudioSource's enabled state to the sound setting, then resets the state Update relies on for
    /// this type. Cars and wagons restart the engine loop and get base speed - 20, e.g. 70 for a
    /// base of 90.
    /// </summary>
    IEnumerator WaitForEnable()
    {
        while (GameController.instance == null)
        {
            yield return new WaitForSeconds(0.1f);
        }
        if (!AudioManager.instance.isSoundOn)
        {
            if (GetComponent<AudioSource>() != null)
            {
                GetComponent<AudioSource>().enabled = false;
            }
        }
        else
        {
            if (GetComponent<AudioSource>() != null)
            {
                GetComponent<AudioSource>().enabled = true;
            }
        }

        switch (type)
        {
            case EnemyType.Bird:
                carFlag = true;
                isCrash = false;
                speed = BIRD_SPEED;
                canPlayMusic = true;
                break;

            case EnemyType.BubbleCar:
            case EnemyType.PumpkinWagon:

                while (AudioManager.instance == null)
                {
                    yield return new WaitForSeconds(0.1f);
                }

                if (!AudioManager.instance.isSoundOn)
                {
                    GetComponent<AudioSource>().enabled = false;
                    GetComponent<AudioSource>().Stop();
                }
                else
                {
                    GetComponent<AudioSource>().enabled = true;
                    GetComponent<AudioSource>().Play();
                }
                // Clearing isShown makes Update roll the spawn chance again on this reuse.
                isShown = false;
                carFlag = true;
                isCrash = false;
                speed = PlayerControl.instance.directMove.oriSpeed - 20;
                break;

            case EnemyType.ComeFromBehind:
                canPlayMusic = true;
                if (!AudioManager.instance.isSoundOn)
                {
                    GetComponent<AudioSource>().enabled = false;
                }
                else
                {
                    GetComponent<AudioSource>().enabled = true;
                }
                break;
        }

        if (isOnRoadPlatform && oriPos != Vector3.zero)
        {
            transform.localPosition = oriPos;
        }
    }

    void OnEnable()
    {
        StartCoroutine(WaitForEnable());
    }

    /// <summary>
    /// Hides the visual, plays smoke and disables all colliders on this object and its children for
    /// one second, then re-enables them and the visual before deactivating the object, so a reused
    /// enemy starts intact.
    /// </summary>
    public IEnumerator HideObject()
    {
        if (rendererObj != null)
        {
            rendererObj.SetActive(false);
            if (smoke != null)
            {
                smoke.Play();
            }

            if (GetComponents<Collider>().Length > 0)
            {
                foreach (Collider col in GetComponents<Collider>())
                {
                    col.enabled = false;
                }
            }

            if (GetComponentsInChildren<Collider>().Length > 0)
            {
                foreach (Collider col in GetComponentsInChildren<Collider>())
                {
                    col.enabled = false;
                }
            }

            yield return new WaitForSeconds(1.0f);
            if (GetComponents<Collider>().Length > 0)
            {
                foreach (Collider col in GetComponents<Collider>())
                {
                    col.enabled = true;
                }
            }

            if (GetComponentsInChildren<Collider>().Length > 0)
            {
                foreach (Collider col in GetComponentsInChildren<Collider>())
                {
                    col.enabled = true;
                }
            }
            rendererObj.SetActive(true);
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// ComeFromBehind objects are zeroed and added to enemyCache on every disable, whatever the
    /// cause; the other three types only move back to oriPos.
    /// </summary>
    void OnDisable()
    {
        if (type == EnemyType.ComeFromBehind)
        {
            transform.localPosition = Vector3.zero;
            RandomGeneratePlatform.instance.enemyCache.Add(gameObject);
            isInScene = false;
        }

        switch (type)
        {
            case EnemyType.Bird:
            case EnemyType.BubbleCar:
            case EnemyType.PumpkinWagon:
                transform.localPosition = oriPos;
                break;
        }
    }

    /// <summary>
    /// After 3.3 s clears isCrash, letting a bird fly again or returning a crossing vehicle to its
    /// full-speed phase, where the cleared carFlag keeps braking from re-triggering.
    /// </summary>
    IEnumerator BeginAgain()
    {
        yield return new WaitForSeconds(3.3f);

        isCrash = false;
    }

    /// <summary>
    /// After 1.1 s sets isCrash, stopping a bird or putting a crossing vehicle into braking.
    /// </summary>
    IEnumerator Walking()
    {
        yield return new WaitForSeconds(1.1f);
        isCrash = true;
    }
}
