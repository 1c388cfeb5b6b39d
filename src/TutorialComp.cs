using UnityEngine;

/// <summary>
/// The tutorial run. SwipeControl calls a step's Complete method when the player makes that step's
/// gesture (right, left, down, up, double tap, either side).
/// </summary>
public class TutorialComp : MonoBehaviour
{
    public static TutorialComp instance;

    void Awake()
    {
        instance = this;
    }

    public void FirstStepComplete()
    {
    }

    public void SecondStepComplete()
    {
    }

    public void ThirdStepComplete()
    {
    }

    public void forthStepComplete()
    {
    }

    public void FifthStepComplete()
    {
    }

    public void SixthStepComplete()
    {
    }
}
