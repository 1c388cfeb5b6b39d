using UnityEngine;

/// <summary>
/// The character preview of CharacterInfosComp: its children are the models, each named like its
/// CharacterType with a "Character_" child that wears the skin.
/// </summary>
public class CharInfoModelComp : MonoBehaviour
{
    public GameObject model;

    /// <summary>
    /// Shows only the model of this character and makes it the current model.
    /// </summary>
    public void Init(CharacterType type)
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(child.name == type.ToString());
        }
        model = transform.Find(type.ToString()).gameObject;
    }
}
