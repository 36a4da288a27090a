/*
 * Defines a serializable name, price and value record with a rich-text ToString, and a shop card
 * that shows one weapon, armor model or healing potion. ShopManager creates the cards in Start by
 * calling Init with an index and a type: 0 for weapons, 1 for armor and anything else for the
 * potion. Refresh reads the bought flags, selected ids and prices held in ShopManager. OnBuySelect
 * passes the card's index back to ShopManager, which then refreshes the cards of that kind.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ShopItemBalance {
    public string name;
    public int price;
    public float value;

    public override string ToString() {
        return string.Format("<color=green>ShopItem</color> Name:<color=yellow>{0}</color> Price:<color=yellow>{1}</color> Value:<color=yellow>{2}</color>", name, price, value);
    }
}

public class ShopItem : MonoBehaviour {
    /// <summary>
    /// Both name lists are indexed by itemIndex, so a card's index must stay below six.
    /// </summary>
    private List<string> weaponNames = new List<string>() {"Sword", "Axe", "Hammer", "Fury", "Crusher", "Destroyer"};
    private List<string> armorNames = new List<string>() {"Cloth", "Leather", "Chain", "Plate", "Titan", "name6"};
    [SerializeField] private Button buyButton;
    [SerializeField] private GameObject selectButton;
    [SerializeField] private Text titleText;
    [SerializeField] private Text descrText;
    [SerializeField] private Text priceText;
    [SerializeField] private RawImage image;
    [HideInInspector] public int itemIndex;
    [HideInInspector] public int itemType;

    public void Init(int itemIndex, int itemType) {
        this.itemIndex = itemIndex;
        this.itemType = itemType;
        image.texture = ShopManager.Instance.itemTextures[itemIndex];
        Refresh();
    }

    public void Refresh() {
        var isBought = false;
        var isSelected = false;
        if (itemType == 0) {
            isBought = ShopManager.Instance.weaponsBought[itemIndex];
            isSelected = ShopManager.Instance.selectedWeaponID == itemIndex;
            priceText.text = ShopManager.Instance.weaponsPrice[itemIndex].ToString();
            titleText.text = weaponNames[itemIndex];
            // The damage text is only a display value, ten per index step: index 3 shows "DAMAGE:
            // +30" and index 0 shows +0.
            var damage = 0;
            switch (itemIndex) {
                case 1:
                    damage = 10;
                    break;
                case 2:
                    damage = 20;
                    break;
                case 3:
                    damage = 30;
                    break;
                case 4:
                    damage = 40;
                    break;
                case 5:
                    damage = 50;
                    break;
            }
            descrText.text = "DAMAGE: +" + damage.ToString();
        } else if (itemType == 1) {
            isBought = ShopManager.Instance.modelsBought[itemIndex];
            isSelected = ShopManager.Instance.selectedModelID == itemIndex;
            priceText.text = ShopManager.Instance.modelPrice[itemIndex].ToString();
            titleText.text = armorNames[itemIndex];
            // Health text rises by 15 per index up to index 4; index 0 and any other index show
            // +0.
            var health = 0;
            switch (itemIndex) {
                case 1:
                    health = 15;
                    break;
                case 2:
                    health = 30;
                    break;
                case 3:
                    health = 45;
                    break;
                case 4:
                    health = 60;
                    break;
            }
            descrText.text = "HEALTH: +" + health.ToString();
        } else {
            titleText.text = "HEALING POTION";
            
            // Only the Button component is toggled, so at full health the potion button stays
            // visible but cannot be clicked.
            if (playerControl.Instance.healthCurrent >= playerControl
                    .Instance.healthMaximum) {
                buyButton.enabled = false;
                descrText.text = "You have been fully healed";
            }
            else {
                buyButton.enabled = true;
                descrText.text = string.Empty;
            }

            priceText.text = ShopManager.Instance.healthPotionPrice.ToString();
        }
        // For the potion, isBought stays false, so its buy button always shows and the select
        // button never does.
        buyButton.gameObject.SetActive(!isBought);
        selectButton.SetActive(isBought && !isSelected);
    }

    public void OnBuySelect() {
        if (itemType == 0) {
            ShopManager.Instance.weaponIdInShop = itemIndex;
            ShopManager.Instance.BuyWeapon();
        } else if (itemType == 1) {
            // modelId must be set first because BuyOrSelectModel acts on it.
            ShopManager.Instance.modelId = itemIndex;
            ShopManager.Instance.BuyOrSelectModel();
        }
        else {
            ShopManager.Instance.BuyItem(0);
        }
    }
}
