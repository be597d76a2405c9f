/*
 * Shop row for one item bought with coins. BuyItem checks the stock limits and the coin balance,
 * deducts the price, adds to the stored count and saves. UpdateItem then redraws the row from that
 * stored count.
 */
using UnityEngine;

public class ItemShop : MonoBehaviour
{
    /// <summary>
    /// Stored count cached by UpdateItem, which BuyItem's limit checks read.
    /// </summary>
    private int itemData = 0;
    public int itemId;
    public string itemName;
    public int itemPrice;
    public bool multiItem;
    public int itemAmount = 1;
    public int itemMaxAmount = 1;

    public GameObject buyButton;
    public GameObject selectIcon;

    public tk2dTextMesh nameText;
    public tk2dTextMesh priceText;
    public tk2dTextMesh moneyText;

    void Start()
    {
        nameText.text = itemName;
        priceText.text = itemPrice + string.Empty;
        UpdateItem();
    }

    public void BuyItem()
    {
        if (itemData > 0 && !multiItem)
        {
            return;
        }
        // A multi item stacks up to itemMaxAmount. For example, holding 2 with amount 1 and max 3
        // allows one more purchase.
        if (itemData + itemAmount > itemMaxAmount && multiItem)
        {
            return;
        }
        if (Data.PlayerCoin < itemPrice)
        {
            return;
        }
        Data.PlayerCoin -= itemPrice;
        Data.PlayerItem[itemId] += multiItem ? itemAmount : 1;
        Data.SavePlayer();
        moneyText.text = Data.PlayerCoin + string.Empty;

        UpdateItem();
    }

    public void UpdateItem()
    {
        itemData = Data.PlayerItem[itemId];
        // An owned single item hides the buy button, shows the selected icon and disables the
        // collider so it cannot be tapped again.
        if (itemData > 0 && !multiItem)
        {
            buyButton.SetActive(false);
            selectIcon.SetActive(true);
            collider.enabled = false;
        }
        else
        {
            buyButton.SetActive(true);
            selectIcon.SetActive(false);
            collider.enabled = true;
        }
    }
}
