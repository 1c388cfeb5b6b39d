using UnityEngine;

/// <summary>
/// One of the shields shown around the runner (PlayerControl.shieldArr). A hit breaks it, and a
/// broken shield is hidden until the next shield item or skill shows it again.
/// </summary>
public class ShieldComp : MonoBehaviour
{
    public void BreakShield()
    {
        gameObject.SetActive(false);
    }
}
