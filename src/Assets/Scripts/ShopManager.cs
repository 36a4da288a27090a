/*
 * Holds the shop's money, purchase flags, selected weapon and armor, hero choice and four stat
 * levels, and mirrors them to PlayerPrefs through LoadPlayerPrefs and SavePlayerPrefs. Enabling
 * the shop loads the prefs, pauses time outside scene 0 and shows the current hero; disabling it
 * saves, resumes time and raises OnShopClosed. ShopItem cards set weaponIdInShop or modelId and
 * call the buy methods, which spend money only when it covers the price, save at once and refresh
 * the cards. Update redraws the money and upgrade panel each frame, and the preview camera slides
 * along x by cameraStep per item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour {
    private static ShopManager instance;
    /// <summary>
    /// Starts as an empty delegate so OnDisable can raise it with no subscribers.
    /// </summary>
    public static Action OnShopClosed = () => {};
    [SerializeField] private GameObject itemsButton;
    [SerializeField] private Transform camera;
    [SerializeField] private Transform heroCamera;
    [SerializeField] private bool hasItems = true;
    [SerializeField] private float cameraStep = 5f;
    public int money;
    /// <summary>
    /// Indexed by a stat's current level, so its length is the top level for every stat: with
    /// healthLvl 2 the next health upgrade costs priceUpgrades[2].
    /// </summary>
    public int[] priceUpgrades;

    /// <summary>
    /// Parallel to weaponsPrice; saving loops over weaponsPrice.Length while indexing this array,
    /// so it must be at least as long.
    /// </summary>
    public bool[] weaponsBought;
    public int[] weaponsPrice;

    public int healthLvl;
    public int damageLvl;
    public int staminaLvl;
    public int speedLvl;

    /// <summary>
    /// Index of the weapon being viewed and bought; ChangeWeapon wraps it and OnChangeTab resets it
    /// to 0.
    /// </summary>
    public int weaponIdInShop = 0;
    [HideInInspector] public int selectedWeaponID = 0;
    public bool ShopIsActive;

    private float initCameraPos;

    [Header("Models")]
    public int modelId = 0;
    [HideInInspector] public int selectedModelID = 0;
    public bool[] modelsBought;
    public int[] modelPrice;
    [HideInInspector] public int gameMode;

    [SerializeField] private Transform weaponList;
    [SerializeField] private Transform armorList;
    public RenderTexture[] itemTextures;
    private List<ShopItem> weaponItems = new List<ShopItem>();
    private List<ShopItem> armorItems = new List<ShopItem>();
    [SerializeField] private ShopItem healthItem;
    public int healthPotionPrice = 100;

    [Header("-----=Image=-----")]
    public StatBar hpImageBar;
    public StatBar stImageBar;
    public StatBar dmImageBar;
    public StatBar SpImageBar;

    [Header("-----=Text=-----")]
    public Text shopMoneyText;
    public Text wpPriceText;
    public Text hpPriceText;
    public Text stPriceText;
    public Text dmPriceText;
    public Text SpPriceText;

    [SerializeField] private ProgressBarCell hpBar;
    [SerializeField] private ProgressBarCell stBar;
    [SerializeField] private ProgressBarCell dmBar;
    [SerializeField] private ProgressBarCell spBar;

    public GameObject btnUpgradeHeath;
    public GameObject btnUpgradeStamina;
    public GameObject btnUpgradeDamage;
    public GameObject btnUpgradeSpeed;

    [SerializeField] private GameObject heroSelectBtn;
    [SerializeField] private Text heroTitle;
    /// <summary>
    /// currHero is the saved hero and heroId the one being previewed; heroId is always 0 or 1.
    /// </summary>
    private int currHero;
    private int heroId;

    /// <summary>
    /// instance is only filled lazily here, by searching the scene, and stays null if no
    /// ShopManager exists.
    /// </summary>
    public static ShopManager Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<ShopManager>();
            }
            return instance;
        }
    }

    public void ActiveShop() {
        ShopIsActive = !ShopIsActive;
        if (ShopIsActive && itemsButton != null) {
            itemsButton.SetActive(hasItems);
        }
    }

    /// <summary>
    /// Saves the chosen mode at once so it persists even if the shop is never closed, and plays ss
    /// at one tenth volume.
    /// </summary>
    public void SelectMod(int mod) {
        PlayerPrefs.SetInt("mode", mod);
        PlayerPrefs.Save();
        GetComponent<AudioSource>().PlayOneShot(ss, 0.1f);
    }

    public AudioClip ss;

    void Start() {
        initCameraPos = camera.localPosition.x;

        // Prefs must be loaded before the cards are initialised, because Init calls Refresh, which
        // reads the bought flags and selected ids.
        LoadPlayerPrefs();
        // Cards get their index from child order under weaponList, so that order must match
        // weaponsPrice and weaponsBought.
        weaponItems = weaponList.GetComponentsInChildren<ShopItem>().ToList();
        for (var i = 0; i < weaponItems.Count; i++) {
            weaponItems[i].Init(i, 0);
        }
        armorItems = armorList.GetComponentsInChildren<ShopItem>().ToList();
        for (var i = 0; i < armorItems.Count; i++) {
            armorItems[i].Init(i, 1);
        }
        // The single potion card uses type 2, which ShopItem treats as the healing potion.
        healthItem.Init(0, 2);
        // Money can change outside the shop, so the field is re-read from the "money" pref
        // whenever playerControl.OnUpdateMoney fires.
        playerControl.OnUpdateMoney += OnUpdateMoney;
    }

    private void OnDestroy() {
        playerControl.OnUpdateMoney -= OnUpdateMoney;
    }

    private void OnUpdateMoney() {
        this.money = PlayerPrefs.GetInt("money", 0);
    }

    void OnEnable() {
        // Time is frozen in every scene but index 0 while the shop is open; StatBar eases on
        // unscaled time, so its bars still move.
        if (Application.loadedLevel > 0) {
            Time.timeScale = 0;
        }

        ShopIsActive = true;
        LoadPlayerPrefs();
        // heroId is set to the opposite of currHero so that OnChangeHero's toggle lands back on
        // it: currHero 1 gives heroId 0, toggled to 1, with the select button hidden.
        heroId = currHero == 0 ? 1 : 0;
        OnChangeHero();
        if (ShopIsActive && itemsButton != null) {
            itemsButton.SetActive(hasItems);
        }
        healthItem.Refresh();
    }

    void OnDisable() {
        if (Application.loadedLevel > 0) {
            Time.timeScale = 1;
        }
        ShopIsActive = false;
        // Saving comes before OnShopClosed because PlayerSwitcher reads "currPlayerType" and
        // "modelId" from PlayerPrefs when it handles the event.
        SavePlayerPrefs();
        OnShopClosed();
    }

    /// <summary>
    /// Toggles the preview between heroes 0 and 1, moves the hero camera to x 60 or 30, and offers
    /// the select button only for a hero other than the current one.
    /// </summary>
    public void OnChangeHero() {
        heroId = heroId == 0 ? 1 : 0;
        heroCamera.localPosition =
            new Vector3(heroId == 0 ? 60f : 30f, heroCamera.localPosition.y, heroCamera.localPosition.z);
        heroSelectBtn.SetActive(heroId != currHero);
        heroTitle.text = heroId == 1 ? "Korin" : "Bimly";
    }

    public void OnSelectHero() {
        currHero = heroId;
        SavePlayerPrefs();
        heroSelectBtn.SetActive(false);
    }

    /// <summary>
    /// Tab 0 puts the camera on the first weapon, tab 1 past all weapons, and any other tab past
    /// weapons and models: with 6 weapons, 5 models and cameraStep 5, the tabs sit at offsets 0, 30
    /// and 55.
    /// </summary>
    public void OnChangeTab(int id) {
        weaponIdInShop = 0;
        modelId = 0;
        if (id == 0) {
            camera.localPosition = new Vector3(initCameraPos, camera.localPosition.y, camera.localPosition.z);
        } else if (id == 1) {
            camera.localPosition = new Vector3(initCameraPos + weaponsPrice.Length * cameraStep,
                camera.localPosition.y, camera.localPosition.z);
        } else {
            camera.localPosition = new Vector3(initCameraPos + (weaponsPrice.Length + modelPrice.Length) * cameraStep,
                camera.localPosition.y, camera.localPosition.z);
        }
    }

    public void LoadPlayerPrefs() {
        // Missing keys read as 0, so a new player starts with no money, level 0 stats and, by its
        // own default, hero type 1.
        money = PlayerPrefs.GetInt("money");
        gameMode = PlayerPrefs.GetInt("mode", 0);
        selectedWeaponID = PlayerPrefs.GetInt("weaponID", 0);
        selectedModelID = PlayerPrefs.GetInt("modelId", 0);
        // Ownership is stored as 0 or 1 per index; weapon 0 and model 0 are then forced owned
        // whatever was saved.
        for (var i = 0; i < weaponsBought.Length; i++) {
            weaponsBought[i] = PlayerPrefs.GetInt("boughtWeapon" + i) != 0;
        }
        weaponsBought[0] = true;

        for (var i = 0; i < modelsBought.Length; i++) {
            modelsBought[i] = PlayerPrefs.GetInt("modelsBought" + i) != 0;
        }
        modelsBought[0] = true;
        healthLvl = PlayerPrefs.GetInt("healthLvl", 0);
        damageLvl = PlayerPrefs.GetInt("damageLvl", 0);
        staminaLvl = PlayerPrefs.GetInt("staminaLvl", 0);
        speedLvl = PlayerPrefs.GetInt("speedLvl", 0);
        currHero = PlayerPrefs.GetInt("currPlayerType", 1);

        playerControl.Instance.LoadStat();
    }

    public void SavePlayerPrefs() {
        PlayerPrefs.SetInt("money", money);
        PlayerPrefs.SetInt("weaponID", selectedWeaponID);
        PlayerPrefs.SetInt("modelId", selectedModelID);
        for (var i = 0; i < weaponsPrice.Length; i++) {
            PlayerPrefs.SetInt("boughtWeapon" + i, weaponsBought[i] ? 1 : 0);
        }

        for (var i = 0; i < modelPrice.Length; i++) {
            PlayerPrefs.SetInt("modelsBought" + i, modelsBought[i] ? 1 : 0);
        }
        PlayerPrefs.SetInt("healthLvl", healthLvl);
        PlayerPrefs.SetInt("damageLvl", damageLvl);
        PlayerPrefs.SetInt("staminaLvl", staminaLvl);
        PlayerPrefs.SetInt("speedLvl", speedLvl);
        PlayerPrefs.SetInt("currPlayerType", currHero);
        // Save flushes all the SetInt calls to disk; each buy or upgrade calls this method, so
        // progress is written immediately.
        PlayerPrefs.Save();
    }

    void Update() {
        if (this.ShopIsActive == true) {
            this.shopMoneyText.text = this.money.ToString();

            hpBar.SetValue(healthLvl);
            stBar.SetValue(staminaLvl);
            dmBar.SetValue(damageLvl);
            spBar.SetValue(speedLvl);

            // A stat below priceUpgrades.Length shows its next price and upgrade button, and a
            // maxed stat hides both: with five prices, level 5 hides them.
            if (healthLvl < priceUpgrades.Length) {
                hpPriceText.gameObject.SetActive(true);
                this.hpPriceText.text = this.priceUpgrades[healthLvl].ToString();
                this.btnUpgradeHeath.SetActive(true);
            } else {
                hpPriceText.gameObject.SetActive(false);
                this.hpPriceText.text = " ";
                this.btnUpgradeHeath.SetActive(false);
            }
            if (staminaLvl < priceUpgrades.Length) {
                stPriceText.gameObject.SetActive(true);
                this.stPriceText.text = this.priceUpgrades[staminaLvl].ToString();
                this.btnUpgradeStamina.SetActive(true);
            } else {
                stPriceText.gameObject.SetActive(false);
                this.stPriceText.text = " ";
                this.btnUpgradeStamina.SetActive(false);
            }
            if (damageLvl < priceUpgrades.Length) {
                dmPriceText.gameObject.SetActive(true);
                this.dmPriceText.text = this.priceUpgrades[damageLvl].ToString();
                this.btnUpgradeDamage.SetActive(true);
            } else {
                dmPriceText.gameObject.SetActive(false);
                this.dmPriceText.text = " ";
                this.btnUpgradeDamage.SetActive(false);
            }
            if (speedLvl < priceUpgrades.Length) {
                SpPriceText.gameObject.SetActive(true);
                this.SpPriceText.text = this.priceUpgrades[speedLvl].ToString();
                this.btnUpgradeSpeed.SetActive(true);
            } else {
                SpPriceText.gameObject.SetActive(false);
                this.SpPriceText.text = " ";
                this.btnUpgradeSpeed.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Only id 0, the potion, is handled, and only when health is below maximum and money covers
    /// the price.
    /// </summary>
    public void BuyItem(int id) {
        if (id == 0) {
            if (playerControl.Instance.healthCurrent < playerControl.Instance.healthMaximum) {
                if (money >= healthPotionPrice) {
                    money -= healthPotionPrice;
                    // A potion heals 100, clamped to the maximum: 50 of 120 becomes 150, then 120.
                    playerControl.Instance.healthCurrent += 100;
                    if (playerControl.Instance.healthCurrent > playerControl.Instance.healthMaximum)
                        playerControl.Instance.healthCurrent = playerControl.Instance.healthMaximum;
                    SavePlayerPrefs();
                    LANRIDORFlurry.Instance.pSetEventStr("buyHealthPotion");
                }
            }
        }
        // Refreshed even when nothing was bought, so the potion button state follows the player's
        // current health.
        healthItem.Refresh();
    }

    public void ChangeModel(int side) {
        // Steps by side and wraps both ways: -1 from model 0 goes to the last model, and past the
        // last returns to 0.
        modelId += side;
        if (modelId >= modelPrice.Length) {
            modelId = 0;
        }
        if (modelId < 0) {
            modelId = modelPrice.Length - 1;
        }

        camera.localPosition = new Vector3(initCameraPos + cameraStep * (modelId + weaponsPrice.Length),
            camera.localPosition.y, camera.localPosition.z);
    }

    public void BuyOrSelectModel() {
        // An unowned model is bought and selected only if money covers its price, otherwise
        // nothing changes; an owned one is just selected.
        if (modelsBought[modelId] == false) {
            if (money >= modelPrice[modelId]) {
                money -= modelPrice[modelId];
                selectedModelID = modelId;
                modelsBought[modelId] = true;
                LANRIDORFlurry.Instance.pSetEventKeyVal("Buy Model", "id = " + modelId);
                GBNHZshow.Instance.Show("buyitem");
                SavePlayerPrefs();
            }
        } else {
            selectedModelID = modelId;
            LANRIDORFlurry.Instance.pSetEventKeyVal("Select Model", "id = " + modelId);
            SavePlayerPrefs();
        }

            foreach (var t in armorItems) {
                t.Refresh();
            }
    }

    /// <summary>
    /// ids 0 to 3 upgrade health, stamina, damage and speed; each pays priceUpgrades at the current
    /// level, then raises that level by one and saves. Other ids do nothing.
    /// </summary>
    public void UpgradeStat(int id) {
        if (id == 0) {
            if (healthLvl < priceUpgrades.Length) {
                if (money >= priceUpgrades[healthLvl]) {
                    money -= priceUpgrades[healthLvl];
                    healthLvl++;
                    SavePlayerPrefs();
                    LANRIDORFlurry.Instance.pSetEventKeyVal("Upgrade Health", " lvl = " + healthLvl);
                    GBNHZshow.Instance.Show("upgrade");
                }
            }
        } else if (id == 1) {
            if (staminaLvl < priceUpgrades.Length) {
                if (money >= priceUpgrades[staminaLvl]) {
                    money -= priceUpgrades[staminaLvl];
                    staminaLvl++;
                    SavePlayerPrefs();
                    LANRIDORFlurry.Instance.pSetEventKeyVal("Upgrade Stamina", " lvl = " + staminaLvl);
                    GBNHZshow.Instance.Show("upgrade");
                }
            }
        } else if (id == 2) {
            if (damageLvl < priceUpgrades.Length) {
                if (money >= priceUpgrades[damageLvl]) {
                    money -= priceUpgrades[damageLvl];
                    damageLvl++;
                    SavePlayerPrefs();
                    LANRIDORFlurry.Instance.pSetEventKeyVal("Upgrade Damage", " lvl = " + damageLvl);
                    GBNHZshow.Instance.Show("upgrade");
                }
            }
        } else if (id == 3) {
            if (speedLvl < priceUpgrades.Length) {
                if (money >= priceUpgrades[speedLvl]) {
                    money -= priceUpgrades[speedLvl];
                    speedLvl++;
                    SavePlayerPrefs();
                    LANRIDORFlurry.Instance.pSetEventKeyVal("Upgrade Speed", " lvl = " + speedLvl);
                    GBNHZshow.Instance.Show("upgrade");
                }


            }
        }
    }

    public void ChangeWeapon(int side) {
        weaponIdInShop += side;
        if (weaponIdInShop >= weaponsPrice.Length) {
            weaponIdInShop = 0;
        }
        if (weaponIdInShop < 0) {
            weaponIdInShop = weaponsPrice.Length - 1;
        }

        camera.localPosition = new Vector3(initCameraPos + cameraStep * weaponIdInShop, camera.localPosition.y,
            camera.localPosition.z);
    }

    public void BuyWeapon() {
        if (weaponsBought[weaponIdInShop] == false) {
            if (money >= weaponsPrice[weaponIdInShop]) {
                money -= weaponsPrice[weaponIdInShop];
                selectedWeaponID = weaponIdInShop;
                weaponsBought[weaponIdInShop] = true;
                LANRIDORFlurry.Instance.pSetEventKeyVal("Buy Weapon", "id = " + weaponIdInShop);
                GBNHZshow.Instance.Show("buyitem");
                // The "weaponbught" pref marks the first weapon purchase: that one only sets the
                // flag, and later purchases call GBNHZshow.Instance.Show with "missiontrigger1".
                if (PlayerPrefs.GetInt("weaponbught", 0) != 0) {
                    GBNHZshow.Instance.Show("missiontrigger1");
                } else {
                    PlayerPrefs.SetInt("weaponbught", 1);
                }
                SavePlayerPrefs();
            }
        } else {
            selectedWeaponID = weaponIdInShop;
            LANRIDORFlurry.Instance.pSetEventKeyVal("Select Weapon", "id = " + weaponIdInShop);
            SavePlayerPrefs();
        }

            foreach (var t in weaponItems) {
                t.Refresh();
            }
    }
}
