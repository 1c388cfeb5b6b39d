using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One cell of the candy collection: the candy's icon, its name and how many the player holds.
/// Candy types start at 1; the icons are indexed by type and the names from type - 1.
/// </summary>
public class CandyColectionPrfComp : MonoBehaviour
{
    public Image icon;
    public Text candyName;
    public Text amount;

    public void Init(int candyType)
    {
        icon.sprite = UIController.instance.candyIcon[candyType];
        candyName.text = UIController.instance.candyNameList[candyType - 1];
        amount.text = SGStorage.Candies[candyType].ToString();
    }
}
