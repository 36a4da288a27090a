/*
 * Activates the one player object whose armorId and playerType match the saved "modelId" and
 * "currPlayerType" prefs, shows its matching view, and hides all the others. It runs in Awake and
 * again each time ShopManager.OnShopClosed fires, which happens after the shop has saved the
 * chosen hero and armor. When the previous activePlayer is a different object, the new one takes
 * over its position, rotation, health, energy and any shown arrow with its target, so the swap
 * keeps the game state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerSwitcher : MonoBehaviour {
    public static PlayerSwitcher instance;
    /// <summary>
    /// Starts as an empty delegate so SelectCurrentPlayer can invoke it with no subscribers.
    /// </summary>
    public static Action OnUpdatePlayer = () => {};
    public GameObject activePlayer;
    public playerControl currentControl;
    [SerializeField] private List<PlayerArmorType> players;
    [SerializeField] private List<GameObject> playerViews;

    private void Awake() {
        instance = this;
        SelectCurrentPlayer();
        ShopManager.OnShopClosed += SelectCurrentPlayer;
    }

    private void OnDestroy() {
        // The event is static, so the handler must be removed here or it would outlive this
        // component.
        ShopManager.OnShopClosed -= SelectCurrentPlayer;
    }

    public void SelectCurrentPlayer() {
        var playerType = (PlayerType) PlayerPrefs.GetInt("currPlayerType", 1);
        var armorId = PlayerPrefs.GetInt("modelId", 0);
        foreach (var playerView in playerViews) {
            playerView.SetActive(false);
        }

        foreach (var player in players) {
            player.gameObject.SetActive(player.armorId == armorId && player.playerType == playerType);
            if (player.gameObject.activeSelf) {
                // Views are matched by GameObject name, so each player needs a view with the same
                // name in playerViews.
                playerViews.Find(x => x.name == player.gameObject.name).SetActive(true);
                if (activePlayer != null && activePlayer != player.gameObject) {
                    player.gameObject.transform.position = activePlayer.transform.position;
                    player.gameObject.transform.rotation = activePlayer.transform.rotation;
                    var playerControlNew = player.gameObject.GetComponent<playerControl>();
                    var playerControl = activePlayer.GetComponent<playerControl>();
                    playerControlNew.healthCurrent = playerControl.healthCurrent;
                    playerControlNew.energyCurrent = playerControl.energyCurrent;
                    if (playerControl.arrow.activeSelf) {
                        playerControlNew.arrow.SetActive(true);
                        playerControlNew.arrow.GetComponent<Arrow>().target = playerControl.arrow.GetComponent<Arrow>().target;
                        playerControl.arrow.SetActive(false);
                    }
                }
                
                
                activePlayer = player.gameObject;
                currentControl = activePlayer.GetComponent<playerControl>();
                currentControl.ChangeWeapon();
                currentControl.UpdateStats();
            }
        }
        
        playerControl.Reset();
        OnUpdatePlayer();
    }

    public void OnAttackActive() {
        playerControl.Instance.AttackF();
    }
}
