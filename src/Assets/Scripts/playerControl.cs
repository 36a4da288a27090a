/*
 * Keeps one player's stats, chosen weapon and pickups, working out its maxima and damage from
 * upgrade levels in PlayerPrefs when it wakes and starting with full health and energy. Hit lowers
 * health and, at zero, marks the player dead and GameManager lost; Update then calls
 * GameManager.Lose once the lose popup is showing. Trigger contacts collect keys, relics and
 * potions or free prisoners, and relics and prisoners are reported to Mission. Instance caches the
 * first playerControl found until Reset clears it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class playerControl : MonoBehaviour {
    private static playerControl instance;
    /// <summary>
    /// Starts as an empty delegate, so AddMoney can call it when nothing is attached.
    /// </summary>
    public static Action OnUpdateMoney = () => {};
    public Transform target;
    public GameObject arrow;
    public GameObject blood;
    public GameObject gameWindow;
    public Text addedMoney;
    public bool isImmunity;
    public bool hasKey;
    public bool isAttack;
    public bool isThrow;
    public WeaponInfo[] weapons;
    public int weaponID;
    public int damage;
    public float healthCurrent;
    public float healthMaximum;
    public float energyCurrent;
    public float energyMaximum;

    [Header("Stats")]
    public float healthBase = 100f;
    public float healthPerLevel = 20f;
    public float energyBase = 100f;
    public float energyPerLevel = 20f;
    public int damageBase = 10;
    public int damagePerLevel = 5;
    private bool isDead;
    private bool loseShown;

    public static playerControl Instance {
        get {
            // The player is looked up again when missing or destroyed, since Unity's == null is
            // true for destroyed objects.
            if (instance == null) {
                instance = FindObjectOfType<playerControl>();
            }
            return instance;
        }
    }

    public static void Reset() {
        instance = null;
    }

    private void Awake() {
        LoadStat();
        healthCurrent = healthMaximum;
        energyCurrent = energyMaximum;
    }

    private void Update() {
        // Lose runs once, and only after the lose popup has become active; loseShown stops it
        // repeating every frame.
        if (isDead && !loseShown && GameManager.Instance.PopupLose.activeSelf) {
            loseShown = true;
            GameManager.Instance.Lose();
        }
    }

    public void LoadStat() {
        var armor = GetComponent<PlayerArmorType>();
        // Armor adds 15 health per armor id, capped at 60, e.g. armor 3 with healthLvl 2 gives 100
        // + 40 + 45 = 185.
        var armorHealth = armor != null ? Mathf.Clamp(15 * armor.armorId, 0, 60) : 0;
        healthMaximum = healthBase + healthPerLevel * PlayerPrefs.GetInt("healthLvl", 0) + armorHealth;
        energyMaximum = energyBase + energyPerLevel * PlayerPrefs.GetInt("staminaLvl", 0);
        damage = damageBase + damagePerLevel * PlayerPrefs.GetInt("damageLvl", 0);
        weaponID = PlayerPrefs.GetInt("weaponID", 0);
        // ChangeWeapon shows only weapons[weaponID], so weapons must be assigned before this runs;
        // an id outside the array hides every weapon.
        ChangeWeapon();
    }

    public void UpdateStats() {
        LoadStat();
    }

    public void SaveStats() {
        PlayerPrefs.SetInt("weaponID", weaponID);
        PlayerPrefs.Save();
    }

    public void ChangeWeapon() {
        for (var i = 0; i < weapons.Length; i++) {
            weapons[i].gameObject.SetActive(i == weaponID);
        }
    }

    public void WeaponBreak() {
        addedMoney.color = Color.white;
        addedMoney.text = "Weapon broken!";
    }

    public void AddMoney(int money) {
        // Money lives only in PlayerPrefs under "money", where Play.Look reads it too.
        PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money", 0) + money);
        OnUpdateMoney();
        addedMoney.color = Color.white;
        addedMoney.text = "+" + money;
    }

    public void AttackF() {
        if (!isAttack) {
            isAttack = true;
            GetComponent<attackCollider>().btnAttack.interactable = false;
            GetComponent<Animator>().SetTrigger("Attack");
        }
    }

    public void Hit(float value) {
        // Hits are ignored while immune or dead; health stops at 0 and the loss is flagged on
        // GameManager.
        if (!isImmunity && !isDead) {
            healthCurrent -= value;
            if (healthCurrent <= 0) {
                healthCurrent = 0;
                isDead = true;
                GameManager.Instance.isLose = true;
            }
        }
    }

    private void OnTriggerEnter(Collider other) {
        if (other.CompareTag("key")) {
            hasKey = true;
            Destroy(other.gameObject);
        } else if (other.CompareTag("targetPos")) {
            Destroy(other.gameObject);
            Mission.Progress(TaskType.Steal);
        } else if (other.CompareTag("potion")) {
            healthCurrent = healthMaximum;
            Destroy(other.gameObject);
        } else if (other.GetComponent<BotPrisoner>() != null) {
            // The prisoner's collider is disabled so the same prisoner is freed and counted only
            // once.
            other.enabled = false;
            other.GetComponent<BotPrisoner>().RunAway();
            Mission.Progress(TaskType.Liberate);
        }
    }
}
