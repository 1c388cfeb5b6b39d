//import modules

using Facebook;

using DG.Tweening;
using SeltaDor.RestfulClient;
using UnityEngine;
using UnityEngine.UI;
//eof:import

public class GachaRewardComp : MonoBehaviour
{
	//IMP PUBLIC
	public GameObject eff;
	public bool isMulti;
    public Image icon;
    public Text des;
    public Button takeBtn;

    void Start()
    {
        // In multi mode the reward tweens to its parent's origin over 0.5 seconds and its take
        // button is disabled.
        if (isMulti)
        {
            transform.DOLocalMove(Vector3.zero,0.5f);
            takeBtn.interactable = false;
        }
    }

    void Update()
    {

    }

    /// <summary>
    /// Only a single reward plays the EggIdle clip on its Animation component.
    /// </summary>
    void StartEffect()
    {
        if(!isMulti)
            GetComponent<Animation>().Play("EggIdle");
    }
}//eof:GachaRewardComp
