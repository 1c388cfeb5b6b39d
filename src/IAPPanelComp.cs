//import modules

using UnityEngine;
using UnityEngine.UI;
//eof:import

public class IAPPanelComp : MonoBehaviour
{
    //Ref
    public IAPShop main;
    
    //Comp
	public Image icon;
    public Text lblTitle;
    public Text lblDesc;
    public Text lblPrice;

    public RectTransform rectSpecialGroup;//Special Item Layout
    public Text lblSpecialGold;
    public Text lblSpecialGem;
    public Text lblSpecialItem;
    public Image imgSpecialItemIcon;

    //Private
    int id;

    //IMP PUBLIC
    public void Init(int id, Sprite[] icons)
    {
        // The id is stored before the null check, so OnBuyClick still forwards it even when the
        // config lookup fails and the texts stay unchanged.
        this.id = id;
        var item = ConfigIAPModel.GetItemById(id);

        if (item == null)
        {
            return;
        }

        float star = item.gold;
        float gem = item.gem;

        // iconId indexes the sprite array that IAPShop passes in. The price shows two decimals and
        // a dollar sign, so 4.5 becomes "4.50$".
        icon.sprite = icons[item.iconId];
        lblTitle.text = GameController.instance.configStrings[item.desc];
        lblPrice.text = item.price.ToString("0.00") + "$";

        // Regular packs show one number: gold if it is positive, else gem. One-time packs use the
        // special group, where the gold, gem and trail rows each appear only when present.
        if (!item.isAllowOne)
        {
            lblDesc.text = item.gold > 0 ? item.gold.ToString() : item.gem.ToString();
        }
        else
        {
            // Resources.Load returns null when no sprite exists at this path, which leaves the
            // item icon empty.
            var trailPath = "Texture/TrailIcon/" + item.trail;
            Sprite sprite = Resources.Load<Sprite>(trailPath);

            //SPECIAL
            lblSpecialGold.text = star.ToString();
            lblSpecialGem.text = gem.ToString();
            lblSpecialGold.transform.parent.gameObject.SetActive(star > 0);
            lblSpecialGem.transform.parent.gameObject.SetActive(gem > 0);
            lblSpecialItem.transform.parent.gameObject.SetActive(item.IsHasTrail);
            imgSpecialItemIcon.sprite = sprite;
        }
        // Exactly one of the plain description and the special group is visible.
        lblDesc.gameObject.SetActive(!item.isAllowOne);
        rectSpecialGroup.gameObject.SetActive(item.isAllowOne);
    }

    //CALLBACK
    public void OnBuyClick()
    {
        main.OnPurchaseItemClick(id);
    }
}//eof:IAPPanelComp
