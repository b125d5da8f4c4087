/*
 * Runs the in-game HUD: it slides the level-up panel and scoreboard, opens the upgrade panel
 * matching the player's ship type, and turns skill button presses into stat increases on the
 * player's PlayerProperties. upgradeLevelCount holds unspent points; level-ups add to it, and each
 * accepted press spends one, closing the panel at zero. UpdatePlayerInfo must run before any skill
 * button or AllSkillChange because it caches the player and its properties. StartGame, FireState
 * and MoveButton link menu and touch input to player creation and activation.
 */
using PELNOTEC;
using UnityEngine;
using UnityEngine.UI;

public class UILevelManager : MonoBehaviour
{
    /// <summary>
    /// Set in Start; any caller reached before then finds it null.
    /// </summary>
    public static UILevelManager uILevelManager;
    /// <summary>
    /// Unspent upgrade points: raised by UpdateUpgradeLevelCount and lowered by one for each skill
    /// press accepted while it is nonzero.
    /// </summary>
    int upgradeLevelCount;
    PlayerProperties properties;
    GameObject player;
    void Start()
    {
        uILevelManager = this;
    }
    void Update()
    {

    }

    public void UpdatePlayerInfo()
    {
        properties = PrefabManager.prefabManager.player.GetComponent<PlayerProperties>();
        player = PrefabManager.prefabManager.player;
        AllSkillChange();
    }
    /// <summary>
    /// true moves animationObje to (0, 0) and the scoreboard down to y -400; false moves
    /// animationObje to (0, 100) and the scoreboard back to y -286.56, with 0.2 passed as the
    /// animation timing.
    /// </summary>
    public void StateLevelUpMenu(bool state)
    {
        if (state)
        {
            AnimationManager.Instance.AnchoredPositionAnim(PrefabManager.prefabManager.animationObje.GetComponent<RectTransform>(), .2f, new Vector2(0, 0));
            AnimationManager.Instance.AnchoredPositionAnim(PrefabManager.prefabManager.scoreboard.GetComponent<RectTransform>(), .2f, new Vector2(-188.9f, -400));
        }
        else
        {
            AnimationManager.Instance.AnchoredPositionAnim(PrefabManager.prefabManager.animationObje.GetComponent<RectTransform>(), .2f, new Vector2(0, 100));
            AnimationManager.Instance.AnchoredPositionAnim(PrefabManager.prefabManager.scoreboard.GetComponent<RectTransform>(), .2f, new Vector2(-188.9f, -286.56f));
        }
    }

    public void StateShipChangeMenu(bool state)
    {
        // Opening shows only the panel for Sloop, Short, Medium or Long, and any other ship type
        // opens nothing; closing hides all four.
        if (state)
        {
            if (PrefabManager.prefabManager.player.GetComponent<BaseShipModel>().shipType == EnumManager.ShipType.Sloop)
            {
                PrefabManager.prefabManager.upgradePanel.SetActive(state);
            }
            else if (PrefabManager.prefabManager.player.GetComponent<BaseShipModel>().shipType == EnumManager.ShipType.Short)
            {
                PrefabManager.prefabManager.shortUpgradePanel.SetActive(state);
            }
            else if (PrefabManager.prefabManager.player.GetComponent<BaseShipModel>().shipType == EnumManager.ShipType.Medium)
            {
                PrefabManager.prefabManager.mediumUpgradePanel.SetActive(state);
            }
            else if (PrefabManager.prefabManager.player.GetComponent<BaseShipModel>().shipType == EnumManager.ShipType.Long)
            {
                PrefabManager.prefabManager.longUpgradePanel.SetActive(state);
            }
        }
        else
        {
            PrefabManager.prefabManager.upgradePanel.SetActive(state);
            PrefabManager.prefabManager.shortUpgradePanel.SetActive(state);
            PrefabManager.prefabManager.mediumUpgradePanel.SetActive(state);
            PrefabManager.prefabManager.longUpgradePanel.SetActive(state);
        }
    }

    public void GunPowerButton()
    {
        // Each skill button does nothing without a spare point; otherwise it raises its stat by
        // exactly 1 and then spends the point.
        if (upgradeLevelCount == 0) return;
        properties.IncreaseGunPower(1);
        UpgradeLevelCountUpdate(PrefabManager.prefabManager.damageColor, "Damage Upgraded");
    }
    public void HitPowerButton()
    {
        if (upgradeLevelCount == 0) return;
        properties.IncreaseHitPower(1);
        UpgradeLevelCountUpdate(PrefabManager.prefabManager.chargeColor, "Charge Upgraded");
    }
    public void HealthButton()
    {
        if (upgradeLevelCount == 0) return;
        properties.IncreaseHealthPoint(1);
        UpgradeLevelCountUpdate(PrefabManager.prefabManager.healthColor, "Health Upgraded");
    }
    public void MoveSpeedButton()
    {
        if (upgradeLevelCount == 0) return;
        properties.IncreaseMovingSpeed(1);
        UpgradeLevelCountUpdate(PrefabManager.prefabManager.speedColor, "Speed Upgraded");
    }
    public void RangeButton()
    {
        if (upgradeLevelCount == 0) return;
        properties.IncreaseShotRange(1);
        UpgradeLevelCountUpdate(PrefabManager.prefabManager.rangeColor, "Range Upgraded");
    }
    public void ReloadButton()
    {
        if (upgradeLevelCount == 0) return;
        properties.IncreaseReloadSpeed(1);
        UpgradeLevelCountUpdate(PrefabManager.prefabManager.reloadColor, "Reload Upgraded");
    }
    public void UpdateUpgradeLevelCount(int level)
    {
        upgradeLevelCount += level;
    }
    /// <summary>
    /// Spends one point, redraws the skill pips, closes the level-up panel when the last point is
    /// gone, and shows a banner in the skill's color. upgradeImage and upgradeText are reset to
    /// white before their AnimationManager color animations start.
    /// </summary>
    public void UpgradeLevelCountUpdate(Color color, string text)
    {
        upgradeLevelCount--;
        AllSkillChange();
        if (upgradeLevelCount == 0)
        {
            StateLevelUpMenu(false);
        }
        PrefabManager.prefabManager.upgradeImage.SetActive(true);
        PrefabManager.prefabManager.upgradeText.color = Color.white;
        PrefabManager.prefabManager.upgradeText.text = text;
        PrefabManager.prefabManager.upgradeImage.GetComponent<Image>().color = Color.white;
        AnimationManager.Instance.ColorAlphaAnim(PrefabManager.prefabManager.upgradeText, 2, color);
        AnimationManager.Instance.ColorAlphaAnim(PrefabManager.prefabManager.upgradeImage.GetComponent<Image>(), 2, PrefabManager.prefabManager.upgradeImage.GetComponent<Image>().color);
    }

    public void SelectShip(GetEnum type)
    {
        // The ship type comes from the GetEnum component passed in by the button.
        player.GetComponent<ShipControl>().SelectShip(type.type);
        StateShipChangeMenu(false);
        FBAnalyticsManager.UpgradeShip(type.type);
    }

    /// <summary>
    /// The first fire or move input activates the hidden player before the input is applied.
    /// </summary>
    public void FireState(bool state)
    {
        if (!PlayerControl.playerControl.isActive)
        {
            PlayerControl.playerControl.SetActive();
        }
        player.GetComponent<ShipControl>().FireState(state);
    }
    public void MoveButton()
    {
        if (!PlayerControl.playerControl.isActive)
        {
            PlayerControl.playerControl.SetActive();
        }
    }

    public void StartGame()
    {
        // The player is created first, and the point count and level text are then reset for the
        // new run.
        ShipCreate.shipCreate.CreatePlayer();
        PrefabManager.prefabManager.menuCanvas.SetActive(false);
        PrefabManager.prefabManager.inGameCanvas.SetActive(true);
        upgradeLevelCount = 0;
        PrefabManager.prefabManager.levelText.text = "1";
    }

    /// <summary>
    /// count is the stat value: exactly 6 disables the button. All pips are cleared and then the
    /// first count are lit, so 3 lights images 0 to 2 and a fractional 2.5 also lights three.
    /// </summary>
    void SkillButtonChangeActive(Button button, Image[] images,float count)
    {
        if (count == 6)
        {
            button.interactable = false;
        }else button.interactable = true;
        for (int i=0; i < images.Length; i++)
        {
            images[i].sprite = PrefabManager.prefabManager.PasiveSprite;
        }
        for (int i= 0; i < count; i++)
        {
            images[i].sprite = PrefabManager.prefabManager.ActiveSprite;
        }
    }

    public void AllSkillChange()
    {
        PrefabManager prefab = PrefabManager.prefabManager;
        // The pips show playerProp, the player's own upgrades, not the ship's summed totals.
        Properties playerProps = properties.playerProp;
        SkillButtonChangeActive(prefab.DamageButton, prefab.Damage, playerProps.GunPower);
        SkillButtonChangeActive(prefab.ChargeButton, prefab.Charge, playerProps.HitPower);
        SkillButtonChangeActive(prefab.HealthButton, prefab.Health, playerProps.HealthPoint);
        SkillButtonChangeActive(prefab.SpeedButton, prefab.Speed, playerProps.MovingSpeed);
        SkillButtonChangeActive(prefab.RangeButton, prefab.Range, playerProps.ShotRange);
        SkillButtonChangeActive(prefab.ReloadButton, prefab.Reload, playerProps.ReloadSpeed);
    }

    /// <summary>
    /// Grants xp to the player ship with true as the second argument, as PlayerControl.Start does.
    /// </summary>
    public void TextXp(int xp)
    {
        PrefabManager.prefabManager.player.GetComponent<BaseShipModel>().GetXP(xp, true);
    }
 
}
