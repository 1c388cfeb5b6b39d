/*
 * Holds the gacha ball display. Awake stores the starting local position and rotation of the top
 * and down images, and Reset puts them back, so Reset relies on Awake having run. ShowReward hands
 * off to UIGacha.ShowReward, PlaySound plays the hatching sound and OnBreak plays the break
 * particles.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class GachaBallComp : MonoBehaviour
{
    public Image fadeOutEff;
    public Image top;
    public Image down;
    public UIGacha main;
    public ParticleSystem breakEff;
    Transform oriTopTrans;
    Transform oriDownTrans;

    Vector3 oriTopPos;
    Vector3 oriTopRot;
    Vector3 oriDownPos;
    Vector3 oriDownRot;

    void Awake()
    {
        oriTopPos = top.transform.localPosition;
        oriTopRot = top.transform.localEulerAngles;

        oriDownPos = down.transform.localPosition;
        oriDownRot = down.transform.localEulerAngles;


    }
    // Use this for initialization
    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {
    }
    /// <summary>
    /// Restores only the top and down transforms; fadeOutEff and breakEff are not changed.
    /// </summary>
    public void Reset()
    {
        top.transform.localPosition = oriTopPos;
        top.transform.localEulerAngles = oriTopRot;

        down.transform.localPosition = oriDownPos;
        down.transform.localEulerAngles = oriDownRot;
    }
    public void ToNormalState()
    {
    }
    void ToBreakState()
    {

    }
    void ShowReward()
    {
        main.ShowReward();
    }
    void HideSprite()
    {
    }
    public void ShowSprite()
    {
    }
    public void Roll()
    {

    }

    void PlaySound()
    {
        AudioManager.instance.PlaySound(AudioClipManager.instance.fxHatching);
    }

    void OnBreak()
    {
        breakEff.Play();
    }

    void FadeOut()
    {
    }
}
