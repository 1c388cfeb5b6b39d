using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tutorial panel. Each flag says which step is waiting for its gesture; SwipeControl reads
/// and clears them. The hint of the step that waits is shown on tutorialText.
/// </summary>
public class UITutorial : MonoBehaviour
{
    public static UITutorial instance;

    public Text tutorialText;
    /// <summary>ConfigStrings ids of the hints of steps 1 to 6.</summary>
    public int[] hintStrings;

    public bool firstStepStart;
    public bool secondStepStart;
    public bool thirdStepStart;
    public bool forthStepStart;
    public bool fithStepStart;
    public bool sixthStepStart;

    void Awake()
    {
        instance = this;
    }

    /// <summary>Raises the flag of the given step (1 to 6) and shows its hint.</summary>
    public void StartStep(int step)
    {
        firstStepStart = step == 1;
        secondStepStart = step == 2;
        thirdStepStart = step == 3;
        forthStepStart = step == 4;
        fithStepStart = step == 5;
        sixthStepStart = step == 6;
        tutorialText.gameObject.SetActive(true);
        tutorialText.text = GameController.instance.configStrings[hintStrings[step - 1]];
    }

    public void HideHint()
    {
        tutorialText.gameObject.SetActive(false);
    }
}
