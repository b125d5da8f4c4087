/*
 * Holds the inspector-tuned gameplay numbers behind the static gameManager instance, plus static
 * state that outlives a scene load: stored player XP, a game counter and a name list read from
 * textAsset. Awake builds every object pool as a Pooling component on this GameObject and fills it
 * from PrefabManager's prefabs, so PrefabManager.prefabManager must already be set. ReloadGame,
 * called on player death, reloads scene 0 only on some calls, and maxXpCal turns maxLevel and
 * levelUpSum into an XP total.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using PELNOTEC;

public class GameManager : MonoBehaviour
{
    [Header("Ship Setting")]
    public float shipAcceleration;  
    public float shipRotateSlow;
    public float shipMoveSpeedFactor;
    public float shipRotateSpeedFactor;
    public float damagedPercent;
    public float healthRegenFactor;
    public float deadXpFactor;

    [Header("Ship Animation")]
    public float maxZchange;
    public float maxXchange;
    public float animSpeed;
    public float xpAnimTime;

    [Header("Ship Fire Setting")]
    public float shipDamageFactor;
    public float shipReloadFactor;

    [Header("Xp Create")]
    public float xpCreateTime;
    public float maxXpCreate;
    public float xpCreateLenght;

    [Header("XpHealth")]
    public float smallXpHealth;
    public float mediumXpHealth;
    public float shipXpHealth;
    public float AIXpHealthFactor;

    [Header("Ship Create")]
    public float shipCreateTime;
    public float maxShipCreate;
    public float shipCreateLenght;

    [Header("UpgradeShipLevels")]
    public int firstUpgrade;
    public int secondUpgrade;
    public int levelUpSum;
    public int maxLevel;
    public int maxUpgradeLevel;

    [Header("Upgrade Amounts")]
    public float damageUpgradeAmount;
    public float chargeUpgradeAmount;
    public float healthUpgradeAmount;
    public float speedUpgradeAmount;
    public float rangeUpgradeAmount;
    public float reloadUpgradeAmount;
    public bool isPercent;

    [Header("BulletSize")]
    public float bulletSizeSmall;
    public float bulletSizeMedium;
    public float bulletSizeLarge;

    [Header("BulletSpeed")]
    public int bulletSpeedSmall;
    public int bulletSpeedMedium;
    public int bulletSpeedLarge;

    [Header("BulletMove")]
    public AnimationCurve bulletCurve;

    [Header("LeaderBoard")]
    public int LeaderBoardCount;
    [Header("SniperRange")]
    public float sniperRange;
    [Header("OceanArea")]
    public int oceanAreaLength;
    [Header("Radius")]
    public float overlapRadius;
    public float sniperOverlapRadius;

    [Header("Camera")]
    public float fieldOfView;
    public float sniperFieldOfView;
    public float rangeView;
    public Vector3 cameraPos;
    [Header("Color")]
    public Color green;
    public Color red;

    [Header("AIBuff")]
    public float aiSpeedFactor;
    public float aiDamageFactor;
    public float aiHealthFactor;

    [Header("XpSetting")]
    public float maxXPFactor;
    public float dropXpFactor;
    public float killXpFactor;

    [Header("NameTextFile")]
    public TextAsset textAsset;

    /// <summary>
    /// The pools are static and reassigned in every Awake, so each loaded scene gets pools bound to
    /// its own GameManager.
    /// </summary>
    public static Pooling XpSmallPool;
    public static Pooling XpMediumPool;
    public static Pooling BulletPool;
    public static Pooling XpShipPool;
    public static Pooling WaterSplashPool;
    public static Pooling DeadSplashPool;
    public static Pooling DestructionPool;
    public static Pooling DamagedPool;
    public static Pooling HealthBarPool;
    public static Pooling XPTextPool;


    public static GameManager gameManager;
    /// <summary>
    /// XP carried across scene loads: set from the dead player's total XP and granted back in
    /// PlayerControl.Start when isFirstStar is set.
    /// </summary>
    public static float playerXp;
    /// <summary>
    /// Static, so the count survives the scene reloads that ReloadGame itself triggers.
    /// </summary>
    public static int gameCount;

    public static string[] nameString;
    void Awake()
    {
        gameManager = this;
        XpSmallPool = gameObject.AddComponent<Pooling>();
        XpSmallPool.PoolingInstate(300, PrefabManager.prefabManager.smallXp);
        XpMediumPool = gameObject.AddComponent<Pooling>();
        XpMediumPool.PoolingInstate(50, PrefabManager.prefabManager.mediumXp);
        BulletPool = gameObject.AddComponent<Pooling>();
        BulletPool.PoolingInstate(300, PrefabManager.prefabManager.bullet);
        XpShipPool = gameObject.AddComponent<Pooling>();
        XpShipPool.PoolingInstate(10, PrefabManager.prefabManager.shipXp);
        WaterSplashPool = gameObject.AddComponent<Pooling>();
        WaterSplashPool.PoolingInstate(150, PrefabManager.prefabManager.waterSplash);
        DeadSplashPool = gameObject.AddComponent<Pooling>();
        DeadSplashPool.PoolingInstate(10, PrefabManager.prefabManager.deadShipSplash);
        DestructionPool = gameObject.AddComponent<Pooling>();
        DestructionPool.PoolingInstate(30, PrefabManager.prefabManager.destruction);
        DamagedPool = gameObject.AddComponent<Pooling>();
        DamagedPool.PoolingInstate(30, PrefabManager.prefabManager.damaged);
        HealthBarPool = gameObject.AddComponent<Pooling>();
        HealthBarPool.PoolingInstate(30, PrefabManager.prefabManager.shipHealthBar);
        XPTextPool = gameObject.AddComponent<Pooling>();
        XPTextPool.PoolingInstate(4, PrefabManager.prefabManager.xpText);
        // Reserves DOTween capacity for 1300 tweeners and 5 sequences.
        DG.Tweening.DOTween.SetTweensCapacity(1300, 5);

        // Splitting on '\n' alone leaves any '\r' from CRLF text at the end of a name, where it
        // counts toward the 12-character cut; a 15-character line keeps only its first 12.
        nameString = textAsset.text.Split('\n');
        for (int i = 0; i < nameString.Length; i++)
        {
            string str = nameString[i];
            if (str.Length > 12)
            {
                str = str.Substring(0, 12);
                nameString[i] = str;
            }
        }
    }
    /// <summary>
    /// The fourth and later calls reload scene 0 only while the player's ship level is below 6,
    /// then restart the count. With a low level, the first three deaths keep the scene and the
    /// fourth reloads it; at level 6 or more the count keeps rising.
    /// </summary>
    public void ReloadGame()
    {
        gameCount++;
        if (gameCount>3&& PrefabManager.prefabManager.player.GetComponent<BaseShipModel>().shipLevel < 6)
        {
            gameCount = 0;
            SceneManager.LoadScene(0);
        }
    }

    /// <summary>
    /// Sums i + levelUpSum for i from maxLevel - 1 down to 1. With maxLevel 4 and levelUpSum 10
    /// that is 13 + 12 + 11 = 36, and a maxLevel of 1 or less returns 0.
    /// </summary>
    public float maxXpCal()
    {
        float sum = 0;
        for (int i = maxLevel - 1; i > 0; i--)
        {
            sum += i + levelUpSum;
        }
        return sum;
    }
}
