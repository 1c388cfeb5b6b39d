/*
 * Cooldown overlay whose fill drains from 1 to 0 over the time given to Init; when the fill runs
 * out, it deactivates its own object.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillCooldownComp : MonoBehaviour
{
    public Image skillCoolDown;
    public Image skillIcon;
    float skillMinus;
    void Start()
    {

    }

    void Update()
    {
        skillCoolDown.fillAmount -= skillMinus * Time.deltaTime;
        if (skillCoolDown.fillAmount <= 0)
        {
            gameObject.SetActive(false);
        }
    }

    public void Init(Sprite icon, float time)
    {
        skillIcon.sprite = icon;
        skillCoolDown.fillAmount = 1;
        // Rate per second: a time of 4 gives 0.25, so the fill empties in 4 seconds.
        skillMinus = 1 / time;
    }
}
