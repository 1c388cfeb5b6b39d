/*
 * Holds a run's player numbers and steers its speed. StartGame begins a once-a-second SpeedChange
 * that raises the base speed oriSpeed up to the configured maximum, and StopGame cancels it. Each
 * frame, Update moves the working speed toward oriSpeed unless the player is in the air or in a
 * fly or slide move. It also turns the player's z position into distance and, in online games,
 * reports the score. Awake publishes the single instance, and the fly helpers forward to
 * PlayerControl and queue the model's move clip.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PlayerStats : MonoBehaviour
{
    /// <summary>
    /// Base speed that speed settles on. Start loads it from ConfigGameplay, Tutorial lowers it to
    /// 50, and SpeedChange raises it during the run.
    /// </summary>
    public float oriSpeed = 75;
    public float skillCharge = 0.0f;
    public ObscuredInt stars = 0;

    public ObscuredFloat distance = 0;


    public enum Movement
    {
        Left, Right, Up, Down, None
    }

    public UIController ui;
    public bool isAlive = true;
    private bool isArrived = false;



    public ObscuredInt totalItem = 0;
    public ObscuredInt totalEnemyKill = 0;
    private bool canShowHighScore = true;

    public Collider nearCrash;

    public GameController controller;
    public PlayerControl playerControl;

    void Awake()
    {
        instance = this;
        controller = GameController.instance;
        playerControl = PlayerControl.instance;
        ui = UIController.instance;
    }

    private bool isMoving = false;
    public float speed = 0;
    private float speedIncreasePerSecond = 0.3f;
    private float curPos;
    private float movePos;
    private Vector3 moveSpeed;
    public ObscuredInt score;
    public bool isSlowSpeed;
    public bool isOnMask;
    public GameObject model;
    public GameObject curModel;
    public int armor = 0;
    public ParticleSystem ptc;

    // Use this for initialization
    void Start()
    {
        // Repeats the Awake lookups after every Awake has run, so singletons set in another
        // object's later Awake are still found.
        playerControl = PlayerControl.instance;
        controller = GameController.instance;

        ui = UIController.instance;

        oriSpeed = ConfigGameplay.instance.curOriSpeed;
        speedIncreasePerSecond = ConfigGameplay.instance.speedIncreasePerSecond;
    }

    public void StartGame()
    {
        // SpeedChange runs at once and then every second until StopGame cancels it by name.
        InvokeRepeating("SpeedChange", 0, 1);
        isAlive = true;
        if (GameController.instance.isTutorialOn)
        {
            // Tutorial runs begin with the skill charge at 90 instead of 0.
            skillCharge = 90;
        }
        else
        {
            skillCharge = 0;
        }
    }

    public void StopGame()
    {
        CancelInvoke("SpeedChange");
    }

    public void Tutorial()
    {
        oriSpeed = 50;
        speed = 50;
    }

    public void EndTutorial()
    {
        oriSpeed = ConfigGameplay.instance.curOriSpeed;
    }

    // Update is called once per frame
    void Update()
    {
        if (isAlive)
        {
            // Distance is the player's z divided by 10, so a z of 1500 reads as 150.
            distance = playerControl.transform.position.z / 10;

            if (controller.isOnlineGame)
                controller.ReportScore((int)(float)playerControl.GetCurrentScore());
        }

        if (isSlowSpeed && speed > 0)
        {
            speed--;
        }

        // Speed climbs 1 per frame while at or below oriSpeed and drops 2 above it, so the rate
        // depends on frame rate. Both checks run in the same frame. With oriSpeed 75, a speed of
        // 74 ends the frame at 75; on the next frame 75 becomes 76 and at once falls back to 74,
        // so speed alternates between 74 and 75.
        if (speed <= oriSpeed && isAlive && !PlayerControl.instance.isOnSky && !playerControl.flyUp && !playerControl.slideDown)
        {
            speed += 1;
        }

        // Super speed is exempt here, so speed can stay above oriSpeed while it lasts.
        if (speed > oriSpeed  && isAlive && !playerControl.isOnSky && !playerControl.isOnSuperSpeed
            && !playerControl.flyUp && !playerControl.slideDown)
        {
            speed -= 2;
        }



        if (!isAlive)
            speed = 0;

        // The Double skill keeps the charge pinned at 100 or more on every frame.
        if(PlayerControl.instance.skillType == SkillType.Double && skillCharge < 100)
        {
            skillCharge = 100;
        }
    }

    void PlayAnimFlyUp()
    {
        // Stops any running clip first, so FlyUp starts from a stopped state; SlideDown below
        // works the same way.
        if (curModel.GetComponent<Animation>().isPlaying)
        {
            curModel.GetComponent<Animation>().Stop();
        }

        curModel.GetComponent<Animation>().Play("FlyUp");
    }

    void PlayerAnimSlideDown()
    {
        if (curModel.GetComponent<Animation>().isPlaying)
        {
            curModel.GetComponent<Animation>().Stop();
        }

        curModel.GetComponent<Animation>().Play("SlideDown");
    }


    void SpeedChange()
    {
        // The cap is checked before adding, so oriSpeed can end one step past maxSpeed: with a
        // step of 0.3 and a maximum of 90, 89.9 becomes 90.2 and then stays there. At 0.3 per
        // call, going from 75 to 90 takes 50 seconds.
        if (isAlive && oriSpeed < ConfigGameplay.instance.maxSpeed)
        {
            oriSpeed += speedIncreasePerSecond;
        }
    }

    #region Fly and Fly Down
    public void Flying()
    {
        PlayerControl.instance.Flying();
    }

    public void MoveDown()
    {
        PlayerControl.instance.EndFlyDown();
        // PlayQueued starts the clip named after the model plus "_Move" once the current clip
        // ends, so each model needs a clip named that way.
        curModel.GetComponent<Animation>().PlayQueued(curModel.name + "_Move");
    }

    public void MoveUp()
    {
        PlayerControl.instance.EndFlyUp();

        curModel.GetComponent<Animation>().PlayQueued(curModel.name + "_Move");
    }

    public void Fly()
    {
        PlayerControl.instance.EndFly();
    }
    #endregion

    /// <summary>
    /// Set in Awake, so it is null before any PlayerStats has woken and refers to the last one to
    /// wake.
    /// </summary>
    public static PlayerStats instance;
}
