/*
 * Options dialog that shows and edits settings kept in PlayerPrefs. Tutorial, sound and music are
 * stored as 1/0 ints, and Language as 0 for English and 1 for Vietnamese. OnEnable loads the
 * stored values into the toggles each time the dialog opens. The click handlers write a setting
 * back and, except for language, push it to GameController or AudioManager at once. The Facebook
 * label is rewritten from login state every frame and also by the Soomla profile events subscribed
 * in Awake and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using Soomla;
using Soomla.Profile;

public class UIOption : UIDialog
{

    public Toggle tutorialToggle;
    public Toggle musicToggle;
    public Toggle soundToggle;


    public Toggle eng;
    public Toggle vn;

    public Image tutorialOnOff;
    public Image soundOnOff;
    public Image musicOnOff;

    public Text lblFacebook;

    void Awake()
    {
        // The subscriptions last for the object's whole lifetime, not just while it is enabled,
        // which is why each handler checks activeSelf.
        ProfileEvents.OnLoginFinished += OnLoginFinished;
        ProfileEvents.OnLoginFailed += OnLoginFailed;
        ProfileEvents.OnLogoutFinished += OnLogoutFinished;
    }

    private void OnDestroy()
    {
        ProfileEvents.OnLoginFinished -= OnLoginFinished;
        ProfileEvents.OnLoginFailed -= OnLoginFailed;
        ProfileEvents.OnLogoutFinished -= OnLogoutFinished;
    }

    // Use this for initialization
    void Start()
    {

    }

    void OnEnable()
    {
        // Missing keys default to 1, so tutorial, sound and music start on, and any non-zero
        // stored value reads as on.
        tutorialToggle.isOn = (PlayerPrefs.GetInt("Tutorial", 1) == 0) ? false : true;
        soundToggle.isOn = (PlayerPrefs.GetInt("Sound", 1) == 0) ? false : true;
        musicToggle.isOn = (PlayerPrefs.GetInt("Music", 1) == 0) ? false : true;

        if (PlayerPrefs.GetInt("Language", 0) == 0)
        {
            vn.isOn = false;
            eng.isOn = true;
        }
        else
        {
            vn.isOn = true;
            eng.isOn = false;
        }
        CheckFacebookState();
    }

    void CheckFacebookState()
    {
        // The label is optional; without it, the state check does nothing.
        if (lblFacebook)
        {
            if (FB.IsLoggedIn)
            {
                lblFacebook.text = GameController.instance.configStrings[150];
            }
            else
            {
                lblFacebook.text = GameController.instance.configStrings[141];
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        CheckFacebookState();
    }

    void OnLoginFinished(UserProfile UserProfile, string payload)
    {
        // Events that arrive while the dialog is hidden are ignored, because OnEnable refreshes
        // the label on the next open.
        if (!gameObject.activeSelf)
            return;
        CheckFacebookState();
    }

    void OnLoginFailed(Provider p, string message, string payload)
    {
        if (!gameObject.activeSelf)
            return;
        CheckFacebookState();
    }

    void OnLogoutFinished(Provider p)
    {
        if (!gameObject.activeSelf)
            return;
        CheckFacebookState();
    }

    public void OnVnClick()
    {
        // Only the stored index changes here; nothing on screen is re-texted by this dialog.
        PlayerPrefs.SetInt("Language", 1);
    }

    public void OnEngClick()
    {
        PlayerPrefs.SetInt("Language", 0);
    }

    public void OnTutorialClick()
    {
        PlayerPrefs.SetInt("Tutorial", tutorialToggle.isOn ? 1 : 0);
        // Reads back the value just written instead of the toggle, which gives the same result.
        GameController.instance.isTutorialOn = (PlayerPrefs.GetInt("Tutorial") == 0) ? false : true;

    }

    public void OnSoundClick()
    {
        PlayerPrefs.SetInt("Sound", soundToggle.isOn ? 1 : 0);
        AudioManager.instance.isSoundOn = soundToggle.isOn;
    }

    public void OnMusicClick()
    {
        PlayerPrefs.SetInt("Music", musicToggle.isOn ? 1 : 0);
        AudioManager.instance.isMusicOn = musicToggle.isOn;
        // Music is started or stopped immediately, while sound only updates the flag that
        // AudioManager keeps.
        if (musicToggle.isOn)
        {
            AudioManager.instance.PlayMusic();
        }
        else
        {
            AudioManager.instance.StopMusic();
        }
    }

    public void OnFacebookClick()
    {
        if (FB.IsLoggedIn)
        {
            SNSController.LogoutFacebook();
        }
        else
        {
            SNSController.LoginFacebook();
        }
    }

    public void OnCloseClick()
    {
        UIController.instance.HideDialog(name);
    }
}
