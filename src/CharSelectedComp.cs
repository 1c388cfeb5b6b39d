using UnityEngine;

/// <summary>
/// Marks a character model of the shop with its character type; objToHide is shown when the model
/// comes under the selector.
/// </summary>
public class CharSelectedComp : MonoBehaviour
{
    public CharacterType type;
    public GameObject objToHide;
}
