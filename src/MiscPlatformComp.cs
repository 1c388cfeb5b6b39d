/*
 * Unity component holding a MiscType value and an effect GameObject, both set as public inspector
 * fields.
 */
using UnityEngine;

public class MiscPlatformComp : MonoBehaviour {

    PlayerControl player;

    public MiscType type;
    public GameObject effect;

}
