using UnityEngine;

/// <summary>
/// The tutorial run. SwipeControl calls a step's Complete method when the player makes that step's
/// gesture (right, left, down, up, double tap, either side); each completion starts the next step,
/// and the sixth ends the tutorial. The "Tutorial" clip beside it starts the first step.
/// </summary>
public class TutorialComp : MonoBehaviour
{
    public static TutorialComp instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>Animation event of the "Tutorial" clip, once the tutorial run is under way.</summary>
    public void StartTutorial()
    {
        UITutorial.instance.StartStep(1);
    }

    public void FirstStepComplete()
    {
        UITutorial.instance.StartStep(2);
    }

    public void SecondStepComplete()
    {
        UITutorial.instance.StartStep(3);
    }

    public void ThirdStepComplete()
    {
        UITutorial.instance.StartStep(4);
    }

    public void forthStepComplete()
    {
        UITutorial.instance.StartStep(5);
    }

    public void FifthStepComplete()
    {
        UITutorial.instance.StartStep(6);
    }

    public void SixthStepComplete()
    {
        UITutorial.instance.HideHint();
        PlayerStats.instance.EndTutorial();
        PlayerPrefs.SetInt("Tutorial", 0);
        PlayerPrefs.Save();
        GameController.instance.isTutorialOn = false;
    }
}
