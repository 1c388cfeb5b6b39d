/*
 * On enable plays each child's "rotate" animation, staggered by 0.2 s, and on disable or Reset
 * reactivates every child so a reused group starts complete.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class GroupCoinComp : MonoBehaviour
{
    public PlayerControl player;
    public bool isInScene;

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
        player = PlayerControl.instance;
    }

    void OnEnable()
    {
        StartCoroutine(StarRotate());
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDisable()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Children without an Animation are skipped with no delay.
    /// </summary>
    IEnumerator StarRotate()
    {
        foreach (Transform child in transform)
        {
            Animation anim = child.GetComponent<Animation>();
            if (anim != null)
            {
                anim.Play("rotate");
                yield return new WaitForSeconds(0.2f);
            }
        }
    }

    /// <summary>
    /// Same reactivation as OnDisable, callable while the group is active.
    /// </summary>
    public void Reset()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(true);
        }
    }
}
