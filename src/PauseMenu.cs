using System.Collections;
using UnityEngine.UI;
using UnityEngine;

public class PauseMenu : UIDialog
{

    public Text cdTime;
    /// <summary>
    /// Counts down in half-second units: it is set to 6 for a 3 s countdown and shown as countdown/2.
    /// </summary>
    public float countdown;
    public GameObject btnHolder;
    public static PauseMenu instance;
    private float prevRealTime;
    private float thisRealTime;
    public Animation cdAnim;

    /// <summary>
    /// Ignore Time.timeScale when calculating deltaTime
    /// Use only this for UI animation when game pause
    /// </summary>
    public float deltaTime
    {
        // Real elapsed time that stays valid while timeScale is 0.
        get
        {
            if (Time.timeScale > 0.0f)
            {
                //if Game not Pause
                return Time.deltaTime / Time.timeScale;
            }
            else
            {
                // prevRealTime is the previous frame's time, since Update has not yet refreshed it
                // when this runs.
                return (Time.realtimeSinceStartup - prevRealTime);
            }
        }
    }


    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Pause Update with deltaTime en realtimeSinceStartup
    /// </summary>
	void Update()
	{
        // This runs every frame, even when the countdown is hidden. The value is only meaningful
        // after Counting sets countdown.
        countdown = countdown - deltaTime;
        cdTime.text = (countdown / 2).ToString("0");

        // This must come after reading deltaTime so that the property sees the previous frame's
        // time.
        prevRealTime = thisRealTime;
        thisRealTime = Time.realtimeSinceStartup;

        if (cdTime.gameObject.activeSelf)
        {
        }
	}

    void OnEnable()
    {
        btnHolder.SetActive(true);
        Everyplay.PauseRecording();
        // A timeScale of 0 freezes gameplay, which is why the countdown relies on real time.
        Time.timeScale = 0.0f;
        AudioManager.instance.PauseMusic();
        cdTime.gameObject.SetActive(false);
    }

    public void OnResumeClick()
    {
        btnHolder.SetActive(false);
        StartCoroutine(Counting(3));
    }

    public void OnExitClick()
    {
        Time.timeScale = 1f;
        MaterialController.instance.changeDirection = false;
        UIController.instance.HideDialog(this.name);
        GameController.instance.ResetToBegining();
        Everyplay.StopRecording();
        MainMenu.instance.ShowRecording(false);
        
        if (NextpeerController.IsInTournament)
        {
			Nextpeer.ReportForfeitForCurrentTournament();
        }
    }
	
	IEnumerator Counting(float time)
	{
        cdTime.gameObject.SetActive(true);
		// Doubled because the display halves it. For example, 3 s gives countdown = 6, shown as 3, 2, 1.
		countdown = time *2 ;
        yield return this.StartCoroutine(CoroutineUtil.WaitForRealSeconds(1));
        yield return this.StartCoroutine(CoroutineUtil.WaitForRealSeconds(1));
        yield return this.StartCoroutine(CoroutineUtil.WaitForRealSeconds(1));
        AudioManager.instance.PlayMusic();
		Everyplay.ResumeRecording();
		UIController.instance.HideDialog(this.name);
        // timeScale is restored last, after the dialog is hidden, so play resumes only when the
        // countdown ends.
        Time.timeScale = 1.0f;
    }

    void OnDestroy()
    {
        // Makes sure the game is never left frozen if the dialog is destroyed during a pause.
        Time.timeScale = 1.0f;
    }
    /// <summary>
    /// Provides yield instructions to CoUtil that ignore timeScale
    /// </summary>
    public static class CoroutineUtil
    {
        /// <summary>
        /// Scale free version of Coroutine yield return new WaitForSeconds(time);
        /// </summary>
        public static IEnumerator WaitForRealSeconds(float time)
        {
            float start = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup < start + time)
            {
                yield return null;
            }
        }
    }
}
