/*
 * Drives the player's ship: each frame it feeds the on-screen joystick into ShipControl, fires
 * while Space is held and mirrors reloadTime on the HUD image. The ship starts hidden and
 * unhittable until SetActive, called from UILevelManager on the first move or fire input, restores
 * its collider, tag and opaque material. Start subscribes to the ship model's level-up and death
 * events and OnDestroy removes them; level-ups open upgrade menus, and death shows the menu, keeps
 * part of the XP and may reload the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using PELNOTEC;

[RequireComponent(
    typeof(CameraControl),
    typeof(ShipControl),
    typeof(PlayerProperties))]
public class PlayerControl : MonoBehaviour
{
    Image reload;
    public bool isActive;
    float moveH;
    float moveV;
    BaseShipModel shipModel;
    ShipControl shipControl;

    /// <summary>
    /// UILevelManager uses this to activate the ship; it is set in Start, so it is null until the
    /// player's Start has run.
    /// </summary>
    public static PlayerControl playerControl;
    private void Start()
    {
        playerControl = this;
        GetComponent<BaseShipModel>().LevelUpgradeEvent += PlayerControl_LevelUpgradeEvent;
        GetComponent<BaseShipModel>().DeadShipEvent += PlayerControl_DeadShipEvent;
        reload = PrefabManager.prefabManager.reloadObje.GetComponent<Image>();
        shipModel = GetComponent<BaseShipModel>();
        shipControl = GetComponent<ShipControl>();
        // On the first start, the run timer begins and the XP saved from the previous death is
        // granted back.
        if (shipModel.isFirstStar)
        {
            PlayerData.StartTime();
            shipModel.GetXP((int)GameManager.playerXp, true);
        }
        SetNoActive();
    }

    void SetNoActive()
    {
        GetComponent<Collider>().enabled = false;
        // Clearing the tag and disabling the collider keep the ship out of anything that looks for
        // the "Ship" tag or collides with it, until SetActive.
        transform.tag = "Untagged";
        GetComponent<Renderer>().material.ChangeRenderMode(StandardShaderUtils.BlendMode.Transparent);
        AnimationManager.Instance.MatarialColorChangeLoop(GetComponent<Renderer>().material, new Color(1, 1, 1, 0), 0.3f);
        isActive = false;
    }
    public void SetActive()
    {
        GetComponent<Collider>().enabled = true;
        GetComponent<Renderer>().material.ChangeRenderMode(StandardShaderUtils.BlendMode.Opaque);
        transform.tag = "Ship";
        AnimationManager.Instance.MatSeqKill();
        isActive = true;
    }
    private void PlayerControl_DeadShipEvent()
    {
        AdsManager.instance.ShowInterstitial();
        // DeadAnalytics reads PlayerData.FinishTime, which pairs with the StartTime call in Start.
        DeadAnalytics();
        UILevelManager.uILevelManager.StateLevelUpMenu(false);
        UILevelManager.uILevelManager.StateShipChangeMenu(false);
        PrefabManager.prefabManager.menuCanvas.SetActive(true);
        PrefabManager.prefabManager.inGameCanvas.SetActive(false);
        // Only deadXpFactor of the total carries over; for example, 500 XP with a factor of 0.5
        // leaves 250 for the next ship.
        GameManager.playerXp = PrefabManager.prefabManager.player.GetComponent<BaseShipModel>().totalXp * GameManager.gameManager.deadXpFactor;
        PrefabManager.prefabManager.HighScoreSave(PrefabManager.prefabManager.player.GetComponent<BaseShipModel>().totalXp);
        GameManager.gameManager.ReloadGame();
    }
    private void PlayerControl_LevelUpgradeEvent(int count, int shipLevel)
    {
        // Reaching firstUpgrade or secondUpgrade also offers the ship-class choice, while every
        // level-up opens the skill menu and adds count points.
        if (shipLevel == GameManager.gameManager.firstUpgrade)
        {
            UILevelManager.uILevelManager.StateShipChangeMenu(true);
        }
        if (shipLevel == GameManager.gameManager.secondUpgrade)
        {
            UILevelManager.uILevelManager.StateShipChangeMenu(true);
        }
        UILevelManager.uILevelManager.StateLevelUpMenu(true);
        UILevelManager.uILevelManager.UpdateUpgradeLevelCount(count);
    }
    private void Update()
    {
        moveH = PrefabManager.prefabManager.joystick.Horizontal;
        moveV = PrefabManager.prefabManager.joystick.Vertical;
        shipControl.MoveShip(new Vector3(moveH, 0, moveV));
        if (UnityEngine.Input.GetKey(KeyCode.Space))
        {
            GetComponent<ShipControl>().FireShip();
        }
        // Image.fillAmount clamps to 0..1, so the bar stays full once reloadTime passes 1, the
        // point at which Fire is allowed.
        reload.fillAmount = shipModel.reloadTime;
    }
    void DeadAnalytics()
    {
        FBAnalyticsManager.DeadTime(PlayerData.FinishTime());
        FBAnalyticsManager.DeadLevel(shipModel.shipLevel);
        FBAnalyticsManager.DeadType(shipModel.shipType);
    }
    private void OnDestroy()
    {
        GetComponent<BaseShipModel>().LevelUpgradeEvent -= PlayerControl_LevelUpgradeEvent;
        GetComponent<BaseShipModel>().DeadShipEvent -= PlayerControl_DeadShipEvent;
    }
}
