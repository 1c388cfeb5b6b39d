/*
 * Triggers one-shot obstacle animations as the player approaches, chosen by type: sunflowers rise,
 * trees and candy lamps fall on a percent roll, sky objects drop by z distance alone, and pop-up
 * books open. Each trigger is latched by sunFlowerIsRised or treeIsFall so it fires once per
 * enable. WaitingForEnale clears those latches and rewinds poses 0.1 s after each enable.
 * HideObject provides the smoke-and-vanish exit, while PlaySound, PlayEffect, PtcPlay and
 * ResetAnim hold per-type sound, particle and animation steps.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class ObstructionComp : MonoBehaviour
{
    /// <summary>
    /// Trigger distances in world units: sunflowers, trees, candy lamps and books within 100 of the
    /// player; sky objects within 240 along z.
    /// </summary>
    private const int DISTANCE_TO_RISE_LOWER = 100;
    private const int DISTANCE_TO_FALL_TREE = 100;
    private const int DISTANCE_TO_FALL = 240;
    private const int DISTANCE_TO_OPEN_BOOK = 100;

    public ObstructionType type;
    public PlayerControl player;
    public bool isInScene;
    public bool isOnRoadObstruction = true;

    public Vector3 oriPos;
    public GameObject rendererObj;

    public ParticleSystem smoke;

    public ParticleSystem ptc;

    /// <summary>
    /// Set once the sunflower's roll is made, whatever the outcome, so it is not rolled again until
    /// WaitingForEnale clears it.
    /// </summary>
    private bool sunFlowerIsRised;
    /// <summary>
    /// One-shot latch shared by the tree, candy lamp, sky and book types.
    /// </summary>
    private bool treeIsFall;

    /// <summary>
    /// When true the sunflower always rises instead of rolling curRateSunFlowerRised.
    /// </summary>
    public bool noRateToRaise;

    public GameObject dustEff;

    void Awake()
    {
        oriPos = transform.localPosition;
    }

    // Use this for initialization
    void Start()
    {
        player = PlayerControl.instance;

        // Smoke stays inactive until HideObject turns it on.
        if (smoke != null)
        {
            smoke.gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        switch (type)
        {
            case ObstructionType.ChocoFence:
                break;

            case ObstructionType.SunFlower:
                // The collider is enabled only when the flower rises, so a flower that fails its
                // roll has no active collider.
                if (!sunFlowerIsRised && Vector3.Distance(transform.position, player.transform.position) <= DISTANCE_TO_RISE_LOWER)
                {
                    if (!noRateToRaise)
                    {
                        float rate = ConfigGameplay.instance.curRateSunFlowerRised;
                        int rnd = UnityEngine.Random.Range(0, 100);
                        // A rate of 40 means rolls 0 to 39, about 40 in 100, raise the flower.
                        if (rnd >= 0 && rnd < rate)
                        {
                            GetComponent<Animation>().Play();
                            GetComponent<Collider>().enabled = true;

                            AudioManager.instance.PlaySound(AudioClipManager.instance.fxGrowUp);
                        }
                        else
                        {
                            GetComponent<Collider>().enabled = false;
                        }
                    }
                    else
                    {
                        GetComponent<Animation>().Play();
                        GetComponent<Collider>().enabled = true;

                        AudioManager.instance.PlaySound(AudioClipManager.instance.fxGrowUp);
                    }
                    sunFlowerIsRised = true;
                }
                break;

            case ObstructionType.FallingTree:
                // The trigger also waits until no Animation on this object or its children is
                // playing.
                if (!treeIsFall && Vector3.Distance(transform.position, player.transform.position) <= DISTANCE_TO_FALL_TREE && 
                    !gameObject.GetComponentInChildren<Animation>().isPlaying)
                {
                    float rate = ConfigGameplay.instance.curRateFallingTree;
                    int rnd = UnityEngine.Random.Range(0, 100);
                    if (rnd >= 0 && rnd < rate)
                    {
                        GetComponent<Animation>().Play();
                        // The collider toggled is the first one found on this object or its
                        // children; a tree that stays up gets it disabled.
                        GetComponentInChildren<Collider>().enabled = true;

                        AudioManager.instance.PlaySound(AudioClipManager.instance.fxTreeFall);
                    }
                    else
                    {
                        GetComponentInChildren<Collider>().enabled = false;
                    }
                    
                    treeIsFall = true;
                }
                break;

            case ObstructionType.CandyLampFall:
                if (!treeIsFall && Vector3.Distance(transform.position, player.transform.position) <= DISTANCE_TO_FALL_TREE &&
                    !gameObject.GetComponentInChildren<Animation>().isPlaying)
                {
                    float rate =ConfigGameplay.instance.curRateFallingTree;
                    int rnd = UnityEngine.Random.Range(0, 100);
                    if (rnd >= 0 && rnd < rate)
                    {
                        // With more than one clip a second 0 to 99 roll picks the fall: below 40
                        // left, 40 to 79 right, and 80 to 99 leaves anim empty, so the lamp stays
                        // standing and silent although treeIsFall is still set.
                        bool isGetByName = GetComponent<Animation>().GetClipCount() > 1 ? true : false;
                        if (!isGetByName)
                        {
                            GetComponent<Animation>().Play();

                            AudioManager.instance.PlaySound(AudioClipManager.instance.fxCandyFall);
                        }
                        else
                        {
                            int rndAnim = UnityEngine.Random.Range(0, 100);
                            string anim = string.Empty;
                            if (rndAnim < 40)
                            {
                                anim = "CandyLampFallLeft";
                            }
                            else if (rndAnim < 80)
                            {
                                anim = "CandyLampFallRight";
                            }

                            if (!string.IsNullOrEmpty(anim))
                            {
                                GetComponent<Animation>().Play(anim);

                                AudioManager.instance.PlaySound(AudioClipManager.instance.fxCandyFall);
                            }
                        }
                    }

                    treeIsFall = true;
                }
                break;

            case ObstructionType.FallingFromTheSky:
                if (!treeIsFall)
                {
                    // Only the z gap counts, so a sideways offset does not delay the drop, and no
                    // rate roll applies.
                    if (Mathf.Abs(transform.position.z - player.transform.position.z) <= DISTANCE_TO_FALL)
                    {
                        GetComponent<Animation>().Play();

                        treeIsFall = true;
                    }
                }
                break;

            case ObstructionType.PopUpBook:
                // A book whose rendererObj is hidden, as during HideObject, never opens.
                if (rendererObj.activeSelf && !treeIsFall && Vector3.Distance(transform.position, player.transform.position) <= DISTANCE_TO_OPEN_BOOK && 
                    !gameObject.GetComponentInChildren<Animation>().isPlaying)
                {
                    GetComponentInChildren<Animation>().Play();

                    AudioManager.instance.PlaySound(AudioClipManager.instance.fxBook);
                    treeIsFall = true;
                }
                break;
        }
    }

    /// <summary>
    /// For PopUpBook plays the child animation for 0.1 s and stops it there; the other cases do
    /// nothing.
    /// </summary>
    IEnumerator ResetAnim()
    {
        switch (type)
        {
            case ObstructionType.ChocoFence:
                break;

            case ObstructionType.SunFlower:
                break;

            case ObstructionType.FlowerGate:
                break;

            case ObstructionType.FallingTree:
                break;

            case ObstructionType.PopUpBook:
                GetComponentInChildren<Animation>().Play();
                yield return new WaitForSeconds(0.1f);
                GetComponentInChildren<Animation>().Stop();
                break;
        }
    }

    /// <summary>
    /// Latches and poses are reset only after the 0.1 s wait; until then they keep their values
    /// from the previous use.
    /// </summary>
    IEnumerator WaitingForEnale()
    {
        yield return new WaitForSeconds(0.1f);

        switch (type)
        {
            case ObstructionType.ChocoFence:
                break;

            case ObstructionType.SunFlower:
                // Zero scale makes the sunflower invisible until its rise animation plays.
                transform.localScale = new Vector3(0, 0, 0);
                sunFlowerIsRised = false;
                break;

            case ObstructionType.FlowerGate:
                break;

            case ObstructionType.FallingTree:
            case ObstructionType.CandyLampFall:
                transform.localEulerAngles = Vector3.zero;
                treeIsFall = false;
                break;

            case ObstructionType.FallingFromTheSky:
                treeIsFall = false;
                // Rewind, Play, Sample, Stop applies the clip's first frame at once and halts, so
                // the object holds its starting pose until Update plays the clip.
                GetComponent<Animation>().Rewind();
                GetComponent<Animation>().Play();
                GetComponent<Animation>().Sample();
                GetComponent<Animation>().Stop();
                break;

            case ObstructionType.PopUpBook:
                GetComponentInChildren<Animation>().Rewind();
                GetComponentInChildren<Animation>().Play();
                GetComponentInChildren<Animation>().Sample();
                GetComponentInChildren<Animation>().Stop();
                treeIsFall = false;
                break;
        }
    }

    /// <summary>
    /// Smoke is hidden again on each enable, since HideObject leaves it active.
    /// </summary>
    void OnEnable()
    {
        if (smoke != null)
        {
            smoke.gameObject.SetActive(false);
        }
        StartCoroutine(WaitingForEnale());
    }

    void OnDisable()
    {
    }

    public void SetPosition()
    {
        switch (type)
        {
            case ObstructionType.ChocoFence:
                break;
        }
    }

    private void PlaySound()
    {
        switch (type)
        {
            case ObstructionType.ChocoFence:
                break;

            case ObstructionType.SunFlower:
                break;

            case ObstructionType.FlowerGate:
                break;

            case ObstructionType.FallingTree:
                break;

            case ObstructionType.FallingFromTheSky:
                AudioManager.instance.PlaySound(AudioClipManager.instance.fxFallFromSky);
                break;

            case ObstructionType.PopUpBook:
                break;
        }
    }

    private void PlayEffect()
    {
        // Only CandyLampFall plays a particle, which requires a ParticleSystem on dustEff.
        switch (type)
        {
            case ObstructionType.ChocoFence:
                break;

            case ObstructionType.SunFlower:
                break;

            case ObstructionType.FlowerGate:
                break;

            case ObstructionType.FallingTree:
                break;

            case ObstructionType.FallingFromTheSky:
                break;

            case ObstructionType.PopUpBook:
                break;

            case ObstructionType.CandyLampFall:
                dustEff.GetComponent<ParticleSystem>().Play();
                break;
        }
    }

    /// <summary>
    /// Same sequence as EnemyControl.HideObject, except the smoke object is activated first because
    /// this class keeps it inactive. Colliders are disabled for one second, then everything is
    /// restored before deactivation, so a reused obstacle starts intact.
    /// </summary>
    public IEnumerator HideObject()
    {
        if (rendererObj != null)
        {
            rendererObj.SetActive(false);
            if (smoke != null)
            {
                smoke.gameObject.SetActive(true);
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

    void PtcPlay()
    {
        // Plays ptc only when one is assigned.
        if (ptc != null)
        {
            ptc.Play();
        }
    }
}
