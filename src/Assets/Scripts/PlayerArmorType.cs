/*
 * Component marking an object with a player type and an armor id.
 */
using UnityEngine;

public class PlayerArmorType : MonoBehaviour
{
    public PlayerType playerType;
    public int armorId;
}
