/*
 * Holds one weapon's stats and durability. Enabling or disabling the weapon shows or hides its
 * companion object. Each DamageWeapon call wears it down by one unless it is immune, and at zero
 * health the player's current weapon is removed from the shop's bought list and the player
 * switches to another.
 */
using UnityEngine;

public class WeaponInfo : MonoBehaviour
{
    public enum WeaponClass
    {
        Empty,
        OneHand,
        TwoHand,
        Throw,
        Shoot,
    }
    public int index =0;
    [SerializeField]
    public int healthCurrent;

    [SerializeField]
    public int healthMax;

    public bool immunity;

    public int damage;

    public int enegryCount;

    public WeaponClass weaponClass;

    public int extraDamage;
    public GameObject bullet;
    public int bulletCount=0;

    public GameObject codependetObject;

    private void OnEnable()
    {
        if (codependetObject){
            codependetObject.SetActive (true);
        }
    }

    private void OnDisable()
    {
        if (codependetObject)
        {
            codependetObject.SetActive(false);

        }
    }

    public void DamageWeapon()
    {
        if(!immunity)
        {
            healthCurrent--;
            if (healthCurrent <= 0)
                Break();
        }
    }

    void Break(){
        ShopManager.Instance.weaponsBought[playerControl.Instance.weaponID]=false;
        ShopManager.Instance.SavePlayerPrefs();

        // Searches downward from the current ID for the nearest weapon still bought: with ID 3 and
        // flags [true,false,true,false] it stops at 2, and if none is bought it ends at 0.
        for(int i = playerControl.Instance.weaponID;i>= 0;i--){
            playerControl.Instance.weaponID=i;
            if (ShopManager.Instance.weaponsBought[playerControl.Instance.weaponID])
                break;
        }

        playerControl.Instance.ChangeWeapon();
        playerControl.Instance.WeaponBreak();

    }
}
