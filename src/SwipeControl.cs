/*
 * Turns touch drags, mouse drags, keys and taps into lane-move flags for left, right, up and down,
 * plus a doubleTab skill trigger. Update calls Swipe only while GameController reports that the
 * game has started; KeyboardControl and SwipeMose set the same flags when they are called. A drag
 * is classified once it is MIN_DIST_TO_CHECK pixels from its press point, and canSetTouchPos
 * limits each drag to one move. During the tutorial a gesture counts only when it matches the step
 * UITutorial has started, and that step is then reported to TutorialComp.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SwipeControl : MonoBehaviour
{
    /// <summary>
    /// A drag shorter than this many pixels is left open as a possible tap.
    /// </summary>
    private const float MIN_DIST_TO_CHECK = 15f;
    private bool touchDown = false;

    /// <summary>
    /// The four move flags and doubleTab are only ever set to true in this class, and only Reset
    /// sets them back to false.
    /// </summary>
    [HideInInspector]
    public bool swipeL = false;
    [HideInInspector]
    public bool swipeR = false;
    [HideInInspector]
    public bool swipeD = false;
    [HideInInspector]
    public bool swipeU = false;
    [HideInInspector]
    public bool doubleTab = false;

    /// <summary>
    /// True while the window opened by the DoubleTab coroutine is running; a second tap inside that
    /// window raises doubleTab.
    /// </summary>
    [HideInInspector]
    public bool singleTab = false;

    /// <summary>
    /// When set, a lane swipe in that direction outside the tutorial raises nothing and does not
    /// latch the drag.
    /// </summary>
    [HideInInspector]
    public bool isLimitLeft = false;
    [HideInInspector]
    public bool isLimitRight = false;

    /// <summary>
    /// Press point of the current touch or mouse drag; both the swipe vector and the tap distance
    /// are measured from here.
    /// </summary>
    [HideInInspector]
    private Vector2 firstPressPos;

    /// <summary>
    /// Latest mouse position once the drag passes MIN_DIST_TO_CHECK; only SwipeMose writes it.
    /// </summary>
    [HideInInspector]
    private Vector2 secondPressPos;

    /// <summary>
    /// Drag vector from the press point: raw pixels in Swipe, normalized to length 1 in SwipeMose.
    /// </summary>
    [HideInInspector]
    private Vector2 currentSwipe;

    public static SwipeControl instance;

    /// <summary>
    /// Minimum absolute pixel component along each axis for Swipe to treat a drag as a vertical or
    /// a horizontal move; SwipeMose does not use these.
    /// </summary>
    public float minSwipeDistY = 15f;
    public float minSwipeDistX = 15f;
    /// <summary>
    /// Seconds the DoubleTab coroutine keeps singleTab set.
    /// </summary>
    public float timeDoubleTap = 0.3f;
    /// <summary>
    /// Largest press-to-release distance in pixels at which a touch release still counts as a tap.
    /// </summary>
    public float distanceDoubleTap = 15f;

    /// <summary>
    /// Latches after one lane swipe so a single drag yields only one move; it is cleared again when
    /// a touch begins or the touch or mouse button is released.
    /// </summary>
    bool canSetTouchPos = true;

    /// <summary>
    /// Read only for directMove.skillCharge, which gates the mouse double click and OnSkillClick.
    /// </summary>
    private PlayerControl player { get { return PlayerControl.instance; } }
    void Awake()
    {
        instance = this;
    }

    void Start()
    {

    }

    void Update()
    {
        // While time is stopped, a pending first tap is dropped so that it cannot pair with a tap
        // made after resuming.
        if (Time.timeScale <= 0)
        {
            singleTab = false;
            StopCoroutine("DoubleTab");
        }
        if (GameController.instance.isGameStart)
        {
            Swipe();
        }
    }

    public void OnMouseDown()
    {
        touchDown = true;
    }

    public void OnMouseUp()
    {
        if (touchDown == true)
        {
            touchDown = false;
        }
    }

    /// <summary>
    /// A, D, W and S raise left, right, up and down. Space raises doubleTab directly, with no
    /// skillCharge, isLimit or tutorial check.
    /// </summary>
    public void KeyboardControl()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            swipeL = true;
        }

        if (Input.GetKeyDown(KeyCode.D))
        {
            swipeR = true;
        }

        if (Input.GetKeyDown(KeyCode.W))
        {
            swipeU = true;
        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            swipeD = true;
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            doubleTab = true;
        }
    }

    /// <summary>
    /// Reads only the first touch. Vertical is tested before horizontal, and a move raised outside
    /// the tutorial clears canSetTouchPos until the next Began or Ended phase.
    /// </summary>
    public void Swipe()
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            //on touch down
            if (touch.phase == TouchPhase.Began)
            {
                firstPressPos = new Vector2(touch.position.x, touch.position.y);
                canSetTouchPos = true;
            }

            if (touch.phase == TouchPhase.Moved && canSetTouchPos == true)
            {
                float distanceFromFirstPress = Vector2.Distance(touch.position, firstPressPos);
                // Below this distance nothing is classified and a pending tap is kept.
                if (distanceFromFirstPress >= MIN_DIST_TO_CHECK)
                {
                    //check to see if they swiped left or right
                    currentSwipe = new Vector2(touch.position.x - firstPressPos.x, touch.position.y - firstPressPos.y);
                    float absY = Mathf.Abs(currentSwipe.y);
                    float absX = Mathf.Abs(currentSwipe.x);

                    // Vector2.Angle is unsigned, 0 to 180 degrees, so the 50 to 140 band covers
                    // both up and down, and the sign of y picks which. A delta of (10, 30) gives
                    // about 71.6 degrees and counts as up. A delta of (30, 20) gives about 33.7
                    // degrees and falls through to the horizontal test.
                    if (absY > minSwipeDistY)
                    {
                        float signY = Mathf.Sign(currentSwipe.y);
                        //e.g. 1 if 'up' and -1 if 'down'
                        //if their angle is right enough to be considered submitted
                        float angle_up = Vector2.Angle(currentSwipe, Vector2.right);
                        if (angle_up > 50 && angle_up < 140)
                        {
                            if (signY > 0)
                            {
                                // In the tutorial an up swipe counts only while the fourth step is
                                // active, and any other up swipe is swallowed. Returning here
                                // skips the latch, so the drag stays armed.
                                if (GameController.instance.isTutorialOn == true)
                                {
                                    if (UITutorial.instance.forthStepStart == true)
                                    {
                                        UITutorial.instance.forthStepStart = false;
                                        swipeU = true;
                                        TutorialComp.instance.forthStepComplete();
                                    }
                                    return;
                                }
                                else
                                {
                                    swipeU = true;
                                }
                            }
                            else if (signY < 0)
                            {
                                // Down mirrors up, using the third tutorial step.
                                if (GameController.instance.isTutorialOn == true)
                                {
                                    if (UITutorial.instance.thirdStepStart == true)
                                    {
                                        UITutorial.instance.thirdStepStart = false;
                                        swipeD = true;
                                        TutorialComp.instance.ThirdStepComplete();
                                    }
                                    return;
                                }
                                else
                                {
                                    swipeD = true;
                                }
                            }

                            // Latches the drag. The return also skips the tap cancel at the end of
                            // this block, so a vertical swipe leaves a pending first tap in place.
                            canSetTouchPos = false;
                            return;
                        }
                    }
                    // Reached when the drag is not vertical, including when absY passed its
                    // threshold but the angle fell outside the band.
                    if (absX > minSwipeDistX)
                    {
                        float signX = Mathf.Sign(touch.position.x - firstPressPos.x);

                        if (signX > 0)
                        {
                            // A tutorial right swipe is accepted for the first or sixth step, and
                            // both completions run if both steps are active. Any other tutorial
                            // right swipe returns without latching.
                            if (GameController.instance.isTutorialOn == true)
                            {
                                if (UITutorial.instance.firstStepStart == true || UITutorial.instance.sixthStepStart == true)
                                {
                                    if (UITutorial.instance.sixthStepStart == true)
                                    {
                                        TutorialComp.instance.SixthStepComplete();
                                        UITutorial.instance.sixthStepStart = false;
                                    }
                                    swipeR = true;
                                    if (UITutorial.instance.firstStepStart == true)
                                    {
                                        TutorialComp.instance.FirstStepComplete();
                                        UITutorial.instance.firstStepStart = false;
                                    }
                                }
                                return;
                            }
                            else
                            {
                                // A blocked right swipe does not latch, so the drag keeps being
                                // evaluated while it moves.
                                if (isLimitRight == false)
                                {
                                    swipeR = true;
                                    canSetTouchPos = false;
                                }
                            }

                        }
                        // This is a separate if, not an else: after a right swipe it is skipped
                        // and control reaches the tap cancel below.
                        if (signX < 0)
                        {
                            if (GameController.instance.isTutorialOn == true)
                            {
                                // A tutorial left swipe counts for the second or sixth step,
                                // mirroring the right-swipe case.
                                if (UITutorial.instance.secondStepStart == true || UITutorial.instance.sixthStepStart == true)
                                {
                                    if (UITutorial.instance.secondStepStart == true)
                                    {
                                        TutorialComp.instance.SecondStepComplete();
                                        UITutorial.instance.secondStepStart = false;
                                    }
                                    if (UITutorial.instance.sixthStepStart == true)
                                    {
                                        TutorialComp.instance.SixthStepComplete();
                                        UITutorial.instance.sixthStepStart = false;
                                    }
                                    swipeL = true;
                                }
                                return;
                            }
                            else
                            {
                                if (isLimitLeft == false)
                                {
                                    swipeL = true;
                                    canSetTouchPos = false;
                                }
                            }

                        }
                    }
                    // Any drag past MIN_DIST_TO_CHECK that did not return above cancels a pending
                    // first tap, whether or not it raised a flag. A swipe therefore never becomes
                    // half of a double tap.
                    singleTab = false;
                    StopCoroutine("DoubleTab");

                }

            }
            //on touch end
            if (touch.phase == TouchPhase.Ended)
            {
                canSetTouchPos = true;
                Vector2 curPos = new Vector2(touch.position.x, touch.position.y);
                float distanceTap = Vector2.Distance(firstPressPos, curPos);
                // The first tap opens the timeDoubleTap window, and a second tap inside it raises
                // doubleTab; this touch path makes no skillCharge check. With 0.3 s, taps 0.2 s
                // apart fire, while taps 0.4 s apart only open a new window.
                if (GameController.instance.isGameStart == true && distanceTap <= distanceDoubleTap)
                {
                    if (singleTab == false)
                    {
                        StartCoroutine("DoubleTab");
                    }
                    else
                    {
                        StopCoroutine("DoubleTab");
                        doubleTab = true;
                        // A double tap completes the fifth tutorial step while that step is
                        // active.
                        if (GameController.instance.isTutorialOn == true)
                        {
                            if (UITutorial.instance.fithStepStart == true)
                            {
                                UITutorial.instance.fithStepStart = false;
                                TutorialComp.instance.FifthStepComplete();
                            }
                        }
                        singleTab = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Holds singleTab for timeDoubleTap seconds. WaitForSeconds follows Time.timeScale, so the
    /// window does not expire while time is stopped; Update clears singleTab then instead.
    /// </summary>
    IEnumerator DoubleTab()
    {
        singleTab = true;

        yield return new WaitForSeconds(timeDoubleTap);
        singleTab = false;
    }

    /// <summary>
    /// Clears the move and tap flags. The isLimit flags and canSetTouchPos are left unchanged.
    /// </summary>
    public void Reset()
    {
        swipeD = false;
        swipeL = false;
        swipeR = false;
        swipeU = false;
        singleTab = false;
        doubleTab = false;
    }

    /// <summary>
    /// Mouse version of Swipe for the left button. After normalizing, x is the cosine of the drag's
    /// angle to the right axis. So |x| &lt; 0.5 keeps a drag within 30 degrees of vertical, and |y|
    /// &lt; 0.5 keeps it within 30 degrees of horizontal. A drag of (20, 20) normalizes to about
    /// (0.71, 0.71), matches no branch and only cancels the pending click.
    /// </summary>
    public void SwipeMose()
    {
        if (Input.GetMouseButtonDown(0))
        {
            firstPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }

        if (Input.GetMouseButton(0) && canSetTouchPos == true)
        {
            Vector2 curPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            float distanceFromFirstPress = Vector2.Distance(firstPressPos, curPos);
            if (distanceFromFirstPress >= MIN_DIST_TO_CHECK)
            {
                secondPressPos = curPos;
                //create vector from the two points
                currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);

                //normalize the 2d vector
                currentSwipe.Normalize();
                //swipe upwards
                float angle = Vector2.Angle(currentSwipe, Vector2.right);
                if (currentSwipe.y > 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
                {
                    if(angle > 60 && angle < 120)
                    {
                        // In the tutorial only the fourth step accepts an up drag; any other up
                        // drag returns without latching.
                        if (GameController.instance.isTutorialOn == true)
                        {
                            if (UITutorial.instance.forthStepStart == true)
                            {
                                swipeU = true;
                                UITutorial.instance.forthStepStart = false;
                                TutorialComp.instance.forthStepComplete();
                            }
                            return;
                        }
                        else
                        {
                            swipeU = true;
                            canSetTouchPos = false;
                        }
                    }
                    else
                    {
                        return;
                    }
                    
                } //swipe down
                // Down drags use the same 30-degree cone pointing down; in the tutorial only the
                // third step accepts them.
                if (currentSwipe.y < 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
                {
                    if (angle > 60 && angle < 120)
                    {
                        if (GameController.instance.isTutorialOn == true)
                        {
                            if (UITutorial.instance.thirdStepStart == true)
                            {
                                swipeD = true;
                                UITutorial.instance.thirdStepStart = false;
                                TutorialComp.instance.ThirdStepComplete();
                            }
                            return;
                        }
                        else
                        {
                            swipeD = true;
                            canSetTouchPos = false;
                        }
                    }
                    else
                    {
                        return;
                    }
                   
                }
                //swipe left
                if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
                {
                    // In the tutorial a left drag counts for the second or sixth step. Outside the
                    // tutorial it counts only while isLimitLeft is clear, which also latches the
                    // drag.
                    if (GameController.instance.isTutorialOn == true)
                    {
                        if (UITutorial.instance.secondStepStart == true || UITutorial.instance.sixthStepStart == true)
                        {
                            swipeL = true;
                            if (UITutorial.instance.secondStepStart == true)
                            {
                                TutorialComp.instance.SecondStepComplete();
                                UITutorial.instance.secondStepStart = false;
                            }
                            if (UITutorial.instance.sixthStepStart == true)
                            {
                                TutorialComp.instance.SixthStepComplete();
                                UITutorial.instance.sixthStepStart = false;
                            }
                        }
                        return;
                    }
                    else
                    {
                        if (isLimitLeft == false)
                        {
                            swipeL = true;
                            canSetTouchPos = false;
                        }
                    }

                    
                }
                //swipe right
                if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
                {
                    // A right drag mirrors the left one, using the first or sixth tutorial step
                    // and isLimitRight.
                    if (GameController.instance.isTutorialOn == true)
                    {
                        if (UITutorial.instance.firstStepStart == true || UITutorial.instance.sixthStepStart == true)
                        {
                            swipeR = true;
                            if (UITutorial.instance.firstStepStart == true)
                            {
                                TutorialComp.instance.FirstStepComplete();
                                UITutorial.instance.firstStepStart = false;
                            }
                            if (UITutorial.instance.sixthStepStart == true)
                            {
                                TutorialComp.instance.SixthStepComplete();
                                UITutorial.instance.sixthStepStart = false;
                            }
                        }
                        return;
                    }
                    else
                    {
                        if (isLimitRight == false)
                        {
                            swipeR = true;
                            canSetTouchPos = false;
                        }
                    }
                    
                }
                singleTab = false;
            }
        }
        // Every release re-arms dragging, and once the game has started it counts as a click
        // whatever distance was dragged. A second click inside the window raises doubleTab only
        // when skillCharge is at least 100. Otherwise singleTab stays set until the window ends.
        if (Input.GetMouseButtonUp(0))
        {
            canSetTouchPos = true;
            if (GameController.instance.isGameStart == true)
            {
                if (singleTab == false)
                {
                    StartCoroutine(DoubleTab());
                }
                else
                {
                    if (player.directMove.skillCharge >= 100f)
                    {
                        doubleTab = true;
                        if (GameController.instance.isTutorialOn == true && UITutorial.instance.fithStepStart == true)
                        {
                            UITutorial.instance.fithStepStart = false;
                            TutorialComp.instance.FifthStepComplete();
                        }
                        singleTab = false;
                    }
                    
                }
            }
        }
    }

    /// <summary>
    /// Skill button path: raises doubleTab when skillCharge is at least 100, with no tap timing
    /// involved.
    /// </summary>
    public void OnSkillClick()
    {
        if (player.directMove.skillCharge >= 100f)
        {
            doubleTab = true;
        }
    }
}
