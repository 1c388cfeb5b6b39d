using UnityEngine;

/// <summary>
/// The tutorial panel. Each flag says which step is waiting for its gesture; SwipeControl reads
/// and clears them.
/// </summary>
public class UITutorial : MonoBehaviour
{
    public static UITutorial instance;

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
}
