/*
 * Runs one ship, player or AI, for its whole life. Awake creates totalProp, which SumProperties
 * fills from shipProp plus upgrade counts. Start registers a leaderboard name, takes a pooled
 * health bar and starts two fixed-step coroutines that share currentSpeed, rotateZ and the
 * isMoving/isStop flags: Moving hands MovingEnum a target to steer toward, and Stopping arms
 * StopMoving to brake and level the hull. Bullets, rams and leaving the ocean all lower health and
 * then call DeadState, which updates the bar; below zero health it drops an XP pickup, pays the
 * killer through GetXP and leaves the leaderboard.
 */
using DG.Tweening;
using SAL;
using System;
using System.Collections;
using TMPro;
using UnityEngine;

public class BaseShipModel : MonoBehaviour
{
    /// <summary>
    /// Base stats. SumProperties rebuilds totalProp from these plus upgrades, and movement, firing
    /// and health all read totalProp.
    /// </summary>
    public Properties shipProp;
    public Properties totalProp;
    public EnumManager.ShipType shipType;
    public bool isFirstStar = true;
    [HideInInspector]
    public float fireSpeedBoost = 1;
    /// <summary>
    /// XP toward the next level only. GetXP spends each level's cost from it, while totalXp keeps
    /// the full sum for score and death drops.
    /// </summary>
    float xp;
    public int totalXp;
    public int shipLevel;
    /// <summary>
    /// Grows in Update at ReloadSpeed per second. Fire shoots only once it passes 1, then resets it
    /// to 0.
    /// </summary>
    public float reloadTime;
    public float currentSpeed;
    public float currentHealthPoint;
    public string nameString;
    [HideInInspector]
    public float percentHealth;

    [Header("Cannon")]
    public Transform[] cannonPos;
    public Transform damagedEffectPos;
    IEnumerator coroutineMoving;
    GameObject lastTouch;
    public GameObject shipHealthBar;
    public float shipHealthBarPos;
    float rotateZ, rotateX;
    [HideInInspector]
    public GameObject damageEffectObj;
    WaitForFixedUpdate fixedTime;
    /// <summary>
    /// player is set from whether a PlayerControl is present. isMoving and isStop choose which
    /// coroutine acts each fixed step, and firstMov makes MovingEnum compute the heading once per
    /// Moving call.
    /// </summary>
    bool player, isStop, isMoving, firstMov;
    Vector3 toTargetVector, directionVector3;
    Quaternion q;
    float yRotation;
    bool isAnglex;
    /// <summary>
    /// Set when GetXP lands on an upgrade level. While it is true, GetXP still adds XP and score
    /// but gains no levels, and nothing in this class clears it.
    /// </summary>
    bool shipUpgrade;

    public event System.Action<int, int> LevelUpgradeEvent;
    public event Action DamageShipEvent;
    public event Action DeadShipEvent;
    private void Awake()
    {
        // Created here so that Start and SumProperties can use it. Start copies whatever
        // HealthPoint holds at that moment into currentHealthPoint.
        totalProp = ScriptableObject.CreateInstance<Properties>();
    }

    public void Start()
    {
        player = GetComponent<PlayerControl>();
        fixedTime = new WaitForFixedUpdate();
        currentHealthPoint = totalProp.HealthPoint;
        percentHealth = 1;
        rotateZ = 0;
        // isFirstStar ships start at level 1 under a new name. Other ships keep the values they
        // already hold, and InvokeStart rebuilds their XP state.
        if (isFirstStar)
        {
            if (player)
            {
                nameString = PrefabManager.prefabManager.playerNameText.text;
                LeaderBoardManager.leaderBoardManager.Add(nameString, totalXp);
                LeaderBoardManager.playerName = nameString;
            }
            else
            {
                // Keeps drawing random names until one is not on the leaderboard, so names stay
                // unique; Remove in DeadState relies on that.
                do
                    nameString = GameManager.nameString[UnityEngine.Random.Range(0, GameManager.nameString.Length)];
                while (LeaderBoardManager.leaderBoardManager.Contains(nameString));

                LeaderBoardManager.leaderBoardManager.Add(nameString, totalXp);
            }
            shipLevel = 1;
        }
        else
            Invoke("InvokeStart", 0.2f);
        // The pooled bar is not a child of the ship; Update moves it to follow the ship each
        // frame.
        shipHealthBar = GameManager.HealthBarPool.CreateObject(transform.position);
        // Child 1 of the bar holds the name text, and child 0 is the fill that PercentHealth
        // scales.
        shipHealthBar.transform.GetChild(1).GetComponent<TextMeshPro>().text = nameString;
        StartCoroutine(MovingEnum());
        StartCoroutine(StopMoving());
    }

    void InvokeStart()
    {
        // Sums the cost of every level below shipLevel, where level i costs i + levelUpSum. For
        // example, shipLevel 3 with levelUpSum 5 gives (2+5) + (1+5) = 13.
        var testXp = 0;
        for (int i = shipLevel - 1; i > 0; i--)
        {
            testXp += i + GameManager.gameManager.levelUpSum;
        }
        var currentXP = totalXp;
        totalXp = testXp;
        // The surplus above that base is replayed without popup text, so xp ends as progress
        // within the level. For example, totalXp 20 → GetXP(7). A surplus of 0 returns early in
        // GetXP.
        GetXP(currentXP - totalXp, false);
    }


    public virtual void Update()
    {
        // With ReloadSpeed 0.5 and shipReloadFactor 1, this reaches Fire's threshold of 1 after 2
        // s.
        reloadTime += totalProp.ReloadSpeed * Time.deltaTime * GameManager.gameManager.shipReloadFactor;
        if (fireSpeedBoost > 1)
        {
            // The boost decays by one fifth per second. It is clamped at 1.
            fireSpeedBoost -= Time.deltaTime / 5;
            if (fireSpeedBoost < 1)
                fireSpeedBoost = 1;
        }

        // Keeps the bar 0.5 units left of the ship and shipHealthBarPos above it.
        shipHealthBar.transform.position = transform.position + new Vector3(-0.5f, shipHealthBarPos, 0);

        if (totalProp.HealthPoint > currentHealthPoint)
        {
            // Regenerates healthRegenFactor percent of max health per second. For example, with a
            // factor of 2 the divisor is 50, so a 200 HP ship regains 4 HP per second.
            currentHealthPoint += Time.deltaTime * totalProp.HealthPoint / (100 / GameManager.gameManager.healthRegenFactor);
            PercentHealth();
        }

        if (damageEffectObj != null)
        {
            damageEffectObj.transform.position = damagedEffectPos.position;
        }
        // Outside the square of half-width oceanAreaLength, the ship loses a full bar in 30 /
        // healthRegenFactor seconds, which outpaces regen. DeadState gets no attacker, so nobody
        // is credited for the death.
        if (Mathf.Abs(transform.position.x) > GameManager.gameManager.oceanAreaLength || Mathf.Abs(transform.position.z) > GameManager.gameManager.oceanAreaLength)
        {
            currentHealthPoint -= Time.deltaTime * totalProp.HealthPoint / (30 / GameManager.gameManager.healthRegenFactor);
            DeadState(currentHealthPoint);
            // The player's material flashes red each frame the ship is out of bounds.
            if (player)
                AnimationManager.Instance.MatarialColorChange(GetComponent<Renderer>().material, Color.red, 0.3f);
        }
    }

    /// <summary>
    /// Arms braking only when there is speed to lose. It leaves isMoving alone, so MovingEnum keeps
    /// running alongside StopMoving until speed falls below 0.3.
    /// </summary>
    public void Stopping()
    {
        if (Math.Abs(currentSpeed) > 0.03f)
        {
            isStop = true;
        }
        else
        {
            isStop = false;
        }
    }


    /// <summary>
    /// While isStop is set, each fixed step does four things: eases pitch toward level at 30°/s,
    /// unwinds positive roll at 40°/s, brakes at twice shipAcceleration, and clears both flags once
    /// |speed| is below 0.3.
    /// </summary>
    IEnumerator StopMoving()
    {
        while (true)
        {
            yield return fixedTime;
            if (isStop)
            {
                float angle = transform.eulerAngles.x;
                // eulerAngles.x runs 0–360. This maps it to -180–180 so the sign gives the tilt
                // direction; for example, 350 becomes -10.
                angle = angle > 180 ? angle - 360 : angle;
                if (Math.Abs(angle) > 0.2f)
                {
                    if (angle > 0)
                        transform.eulerAngles = transform.eulerAngles.ChangeX(transform.eulerAngles.x - Time.fixedDeltaTime * 30);
                    else
                        transform.eulerAngles = transform.eulerAngles.ChangeX(transform.eulerAngles.x + Time.fixedDeltaTime * 30);
                }
                if (rotateZ > 0)
                {
                    rotateZ -= Time.fixedDeltaTime * 40;
                    transform.eulerAngles = transform.eulerAngles.ChangeZ(rotateZ);
                }
                // Runs before braking, so a speed below 0.3 is zeroed outright rather than stepped
                // down.
                if (Math.Abs(currentSpeed) < 0.3f)
                {
                    currentSpeed = 0;
                    isStop = false;
                    isMoving = false;
                }
                if (currentSpeed > 0)
                {
                    currentSpeed -= GameManager.gameManager.shipAcceleration * Time.fixedDeltaTime * 2;
                }
            }
        }
    }
    /// <summary>
    /// vector3 is an offset from the current position, not a world point. The target is fixed at
    /// call time.
    /// </summary>
    public void Moving(Vector3 vector3)
    {
        isMoving = true;
        firstMov = true;
        isStop = false;
        directionVector3 = vector3 + transform.position;
    }

    /// <summary>
    /// While isMoving is set, each fixed step accelerates toward MovingSpeed, builds roll up to
    /// maxZchange, and moves along transform.right, the hull's nose. It also slerps yaw toward the
    /// target heading and leans pitch with the turn.
    /// </summary>
    IEnumerator MovingEnum()
    {
        while (true)
        {
            yield return fixedTime;
            if (isMoving)
            {
                if (firstMov)
                {
                    firstMov = false;
                    toTargetVector = directionVector3 - transform.position;
                    // Using -z matches Unity's yaw for a nose on local +x: a target along +x gives
                    // 0 and one along -z gives 90. Negative results wrap into 0–360, so -90
                    // becomes 270.
                    yRotation = Mathf.Atan2(-toTargetVector.z, toTargetVector.x) * Mathf.Rad2Deg;
                    if (yRotation < 0)
                    {
                        yRotation = (360 + yRotation);
                    }
                }

                // One step of acceleration is added whenever speed is below MovingSpeed, so the
                // last step can pass it slightly.
                if (totalProp.MovingSpeed > currentSpeed)
                {
                    currentSpeed += GameManager.gameManager.shipAcceleration * Time.fixedDeltaTime;
                }

                if (rotateZ < GameManager.gameManager.maxZchange)
                {
                    rotateZ += Time.fixedDeltaTime * 10;
                    transform.eulerAngles = transform.eulerAngles.ChangeZ(rotateZ);
                }
                else if (transform.eulerAngles.z > GameManager.gameManager.maxZchange)
                {
                    rotateZ = GameManager.gameManager.maxZchange;
                    transform.eulerAngles = transform.eulerAngles.ChangeZ(rotateZ);
                }

                // For example, currentSpeed 10 with factor 1 and boost 1 moves 0.03 units per
                // fixed step. Y is then pinned to 0 to keep the ship on the water plane.
                transform.position += transform.right * currentSpeed * GameManager.gameManager.shipMoveSpeedFactor * fireSpeedBoost * 0.003f;
                transform.position = transform.position.ChangeY(0);
                q.eulerAngles = new Vector3(0, yRotation, 0);
                // Kept so the sign of the yaw change shows which way the ship is turning.
                var previousY = transform.eulerAngles.y;
                // Only Y is taken from the slerp, so pitch and roll are untouched. The fraction is
                // a fixed share per step: for example, RotateSpeed 50 × factor 1 × 0.001 closes 5%
                // of the remaining angle each step.
                transform.eulerAngles = transform.eulerAngles.ChangeY(Quaternion.Slerp(transform.rotation, q, totalProp.RotateSpeed * GameManager.gameManager.shipRotateSpeedFactor * 0.001f).eulerAngles.y);

                var angle = transform.eulerAngles.x;
                angle = angle > 180 ? angle - 360 : angle;
                isAnglex = true;
                // Player ships within 25° of the target heading stop leaning, while AI ships keep
                // leaning whenever they turn.
                if (Mathf.Abs(Mathf.DeltaAngle(q.eulerAngles.y, transform.rotation.eulerAngles.y)) < 25 && player)
                {
                    isAnglex = false;
                }

                if (!isStop)
                {
                    // A falling yaw raises pitch toward maxXchange and a rising yaw lowers it
                    // toward -maxXchange. Otherwise pitch eases back toward level at animSpeed.
                    // None of this runs while braking, because StopMoving handles pitch then.
                    if (isAnglex && previousY - transform.eulerAngles.y > 0 && angle < GameManager.gameManager.maxXchange)
                    {
                        transform.eulerAngles = transform.eulerAngles.ChangeX(angle + Time.fixedDeltaTime * GameManager.gameManager.animSpeed);
                    }
                    else if (isAnglex && previousY - transform.eulerAngles.y < 0 && angle > -GameManager.gameManager.maxXchange)
                    {
                        transform.eulerAngles = transform.eulerAngles.ChangeX(angle - Time.fixedDeltaTime * GameManager.gameManager.animSpeed);
                    }
                    else if (angle > 0)
                    {
                        transform.eulerAngles = transform.eulerAngles.ChangeX(transform.eulerAngles.x - Time.fixedDeltaTime * GameManager.gameManager.animSpeed);
                    }
                    else
                    {
                        transform.eulerAngles = transform.eulerAngles.ChangeX(transform.eulerAngles.x + Time.fixedDeltaTime * GameManager.gameManager.animSpeed);
                    }
                }
                // Heading more than twice RotateSpeed degrees off target costs shipRotateSlow of
                // speed per step. Speed is floored at 0.004 instead of 0, so the ship keeps
                // creeping forward while it turns.
                if (Mathf.Abs(Mathf.DeltaAngle(yRotation, transform.eulerAngles.y)) > totalProp.RotateSpeed * 2)
                {
                    currentSpeed -= GameManager.gameManager.shipRotateSlow;
                    if (currentSpeed < 0)
                        currentSpeed = 0.004f;
                }
            }
        }
    }

    /// <summary>
    /// The health fraction sets the bar's x-scale and a red-to-green colour. Rising back above
    /// damagedPercent returns the damage effect to its pool.
    /// </summary>
    private void PercentHealth()
    {
        percentHealth = currentHealthPoint / totalProp.HealthPoint;

        if (shipHealthBar != null)
        {
            shipHealthBar.transform.GetChild(0).localScale = new Vector3(percentHealth, 1, 1);
            shipHealthBar.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.Lerp(GameManager.gameManager.red, GameManager.gameManager.green, percentHealth);
        }

        if (percentHealth > GameManager.gameManager.damagedPercent && damageEffectObj != null)
        {
            GameManager.DamagedPool.DestroyObject(damageEffectObj);
            damageEffectObj = null;
        }
    }

    /// <summary>
    /// Called after each damage-driven health change, including every out-of-bounds frame. Death is
    /// health strictly below 0, not exactly 0. o is the attacker, or null when health drains out of
    /// bounds.
    /// </summary>
    void DeadState(float health, GameObject o = null)
    {
        PercentHealth();
        if (DamageShipEvent != null)
            DamageShipEvent();
        if (percentHealth < GameManager.gameManager.damagedPercent && damageEffectObj == null)
        {
            damageEffectObj = GameManager.DamagedPool.CreateObject(damagedEffectPos.position);
        }

        if (health < 0f)
        {
            // Ships at 11 XP or less drop a base of 10. Larger totals above maxXpCal() keep only
            // maxXPFactor of the excess: for example, cap 100, totalXp 300 and factor 0.5 give 100
            // + 200 × 0.5 = 200.
            if (totalXp / 2 <= 5)
            {
                totalXp = 10;
            }
            else
            {
                var result = GameManager.gameManager.maxXpCal();
                if (result < totalXp)
                    totalXp = (int)(result + (totalXp - result) * GameManager.gameManager.maxXPFactor);
            }

            // Catches totals below 10 that the cap step can produce and raises them to 10.
            if (totalXp / 2 < 5)
            {
                print("b");
                totalXp = 10;
            }

            if (DeadShipEvent != null)
                DeadShipEvent();
            AnimationManager.Instance.DeadAnim(gameObject);
            // The pickup carries dropXpFactor of the total, and a killing ship gets killXpFactor
            // of it. For example, 200 XP with factors 0.5 and 0.3 gives a pickup of 100 and 60 to
            // the killer.
            var v = GameManager.XpShipPool.CreateObject(transform.position).GetComponent<XpInfo>();
            v.xp = (int)(totalXp * GameManager.gameManager.dropXpFactor);
            if (o != null)
                if (o.GetComponent<BaseShipModel>())
                    o.GetComponent<BaseShipModel>().GetXP((int)(totalXp * GameManager.gameManager.killXpFactor));
            LeaderBoardManager.leaderBoardManager.Remove(nameString);
        }
    }
    /// <summary>
    /// The bullet path: the same damage as Hit, then a shake if the bullet's renderer is visible.
    /// trans is the bullet's transform.
    /// </summary>
    void TakeDamage(float power, GameObject o, Transform trans = null)
    {
        // For example, power 10 with shipDamageFactor 1.5 removes 15 HP.
        currentHealthPoint = currentHealthPoint - (power * GameManager.gameManager.shipDamageFactor);
        DeadState(currentHealthPoint, o);
        if (trans.GetComponent<MeshRenderer>().enabled)
        {
            AnimationManager.Instance.ShakeDamageAnim(gameObject);
        }
    }

    /// <summary>
    /// Ignored when the ship is dead or the value is 0. Level L costs L + levelUpSum. For example,
    /// with levelUpSum 5, a level 1 ship with 20 XP pays 6 to reach level 2, then 7 to reach level
    /// 3, with 7 left over.
    /// </summary>
    public void GetXP(int value, bool text = true)
    {
        if (currentHealthPoint < 0 || value == 0)
            return;

        if (player)
            if (text)
                XPTextUpdate(value);
        xp += value;
        totalXp += value;
        LeaderBoardManager.leaderBoardManager.ChangeScore(nameString, totalXp);

        if (shipUpgrade)
            return;

        if (GameManager.gameManager.maxLevel > shipLevel)
        {
            bool reachedUpgrade = true;
            // Spends xp one level at a time. It stops at maxLevel, when xp falls short of the next
            // cost, or just after landing on firstUpgrade or secondUpgrade.
            do
            {
                if (shipLevel == GameManager.gameManager.maxLevel)
                {
                    reachedUpgrade = false;
                    break;
                }
                if (xp < shipLevel + GameManager.gameManager.levelUpSum)
                {
                    reachedUpgrade = false;
                    break;
                }

                xp -= shipLevel + GameManager.gameManager.levelUpSum;
                shipLevel++;
                // Raised once for each level gained, with the new level.
                if (LevelUpgradeEvent != null)
                    LevelUpgradeEvent(1, shipLevel);

            } while (GameManager.gameManager.secondUpgrade != shipLevel && GameManager.gameManager.firstUpgrade != shipLevel);
            // Stays true only when the loop ended on an upgrade level, which then blocks further
            // levelling.
            if (reachedUpgrade)
                shipUpgrade = true;
        }

        if (player)
        {
            if (shipLevel >= GameManager.gameManager.maxLevel)
            {
                PrefabManager.prefabManager.levelProgress.fillAmount = 1;
                PrefabManager.prefabManager.levelText.text = "MaxLevel";
            }
            else
            {
                // Progress is xp over the current level's cost; for example, 7 / (3 + 5) = 0.875.
                PrefabManager.prefabManager.levelProgress.fillAmount = (float)xp / (shipLevel + GameManager.gameManager.levelUpSum);
                PrefabManager.prefabManager.levelText.text = shipLevel.ToString();
            }
        }
    }
    void XPTextUpdate(int value)
    {
        // The pooled popup shows value × 10 at bar height. It rises to y 2.5 over 1 s and goes
        // back to the pool at 1.1 s, just after the tween ends.
        GameObject t = GameManager.XPTextPool.CreateObject(transform.position.ChangeY(shipHealthBarPos));
        t.GetComponent<TextMeshPro>().text = string.Format("+{0}", value * 10);
        t.transform.DOMoveY(2.5f, 1);
        GameManager.XPTextPool.DestroyObject(t, 1.1f);
    }

    /// <summary>
    /// prop holds upgrade counts per stat. Each call rebuilds totalProp from shipProp rather than
    /// adding to it, so repeat calls do not stack.
    /// </summary>
    public void SumProperties(Properties prop)
    {
        if (!GameManager.gameManager.isPercent)
        {
            // Damage taken carries across the change. For example, 80/100 HP with a new max of 120
            // becomes 100/120.
            var health = totalProp.HealthPoint;
            totalProp.MovingSpeed = (prop.MovingSpeed * GameManager.gameManager.speedUpgradeAmount) + shipProp.MovingSpeed;
            totalProp.GunPower = (prop.GunPower * GameManager.gameManager.damageUpgradeAmount) + shipProp.GunPower;
            totalProp.HealthPoint = prop.HealthPoint * GameManager.gameManager.healthUpgradeAmount + shipProp.HealthPoint;
            totalProp.HitPower = (prop.HitPower * GameManager.gameManager.chargeUpgradeAmount) + shipProp.HitPower;
            // AI ships scale speed, health and both damage stats by their own factors after
            // upgrades are applied.
            if (!player)
            {
                totalProp.MovingSpeed *= GameManager.gameManager.aiSpeedFactor;
                totalProp.HealthPoint *= GameManager.gameManager.aiHealthFactor;
                totalProp.GunPower *= GameManager.gameManager.aiDamageFactor;
                totalProp.HitPower *= GameManager.gameManager.aiDamageFactor;
            }
            // In flat mode, flamethrower and ram ships gain 10× and 4× the reload upgrade, but
            // only a quarter and a fifth of the range upgrade.
            if (shipType == EnumManager.ShipType.Flamethrower)
                totalProp.ReloadSpeed = (prop.ReloadSpeed * GameManager.gameManager.reloadUpgradeAmount * 10) + shipProp.ReloadSpeed;
            else if (shipType == EnumManager.ShipType.BaterringRam)
                totalProp.ReloadSpeed = (prop.ReloadSpeed * GameManager.gameManager.reloadUpgradeAmount * 4) + shipProp.ReloadSpeed;
            else
                totalProp.ReloadSpeed = (prop.ReloadSpeed * GameManager.gameManager.reloadUpgradeAmount) + shipProp.ReloadSpeed;

            if (shipType == EnumManager.ShipType.Flamethrower)
                totalProp.ShotRange = (prop.ShotRange * GameManager.gameManager.rangeUpgradeAmount / 4) + shipProp.ShotRange;
            else if (shipType == EnumManager.ShipType.BaterringRam)
                totalProp.ShotRange = (prop.ShotRange * GameManager.gameManager.rangeUpgradeAmount / 5) + shipProp.ShotRange;
            else
                totalProp.ShotRange = (prop.ShotRange * GameManager.gameManager.rangeUpgradeAmount) + shipProp.ShotRange;

            // Rotation has no upgrade, so it is reset to the base value.
            totalProp.RotateSpeed = shipProp.RotateSpeed;
            health -= currentHealthPoint;
            currentHealthPoint = totalProp.HealthPoint - health;
            PercentHealth();
        }
        else
        {
            var health = totalProp.HealthPoint;
            // Percent mode adds count × amount/10 of the base stat. For example, 2 health upgrades
            // at amount 1 on 100 HP give 2 × 0.1 × 100 + 100 = 120.
            totalProp.MovingSpeed = (prop.MovingSpeed * (GameManager.gameManager.speedUpgradeAmount *0.1f) * shipProp.MovingSpeed) + shipProp.MovingSpeed;
            totalProp.GunPower = (prop.GunPower * (GameManager.gameManager.damageUpgradeAmount * 0.1f) * shipProp.GunPower) + shipProp.GunPower;
            totalProp.HealthPoint = prop.HealthPoint * (GameManager.gameManager.healthUpgradeAmount * 0.1f) * shipProp.HealthPoint + shipProp.HealthPoint;
            totalProp.HitPower = (prop.HitPower * (GameManager.gameManager.chargeUpgradeAmount * 0.1f) * shipProp.HitPower) + shipProp.HitPower;
            if (!player)
            {
                totalProp.MovingSpeed *= GameManager.gameManager.aiSpeedFactor;
                totalProp.HealthPoint *= GameManager.gameManager.aiHealthFactor;
                totalProp.GunPower *= GameManager.gameManager.aiDamageFactor;
                totalProp.HitPower *= GameManager.gameManager.aiDamageFactor;
            }
            totalProp.ReloadSpeed = (prop.ReloadSpeed * (GameManager.gameManager.reloadUpgradeAmount * 0.1f) * shipProp.ReloadSpeed) + shipProp.ReloadSpeed;
            totalProp.ShotRange = (prop.ShotRange * (GameManager.gameManager.rangeUpgradeAmount * 0.1f) * shipProp.ShotRange) + shipProp.ShotRange;
            totalProp.RotateSpeed = shipProp.RotateSpeed;
            health -= currentHealthPoint;
            currentHealthPoint = totalProp.HealthPoint - health;
            PercentHealth();

        }
        if (player)
            CameraControl.cameraControl.PlayerRange(prop.ShotRange);
    }

    /// <summary>
    /// Fires a broadside: one small bullet along forward and one opposite, both from the ship's
    /// centre, only once reload passes 1. The cannon animation plays on every call.
    /// </summary>
    public virtual void Fire()
    {
        if (reloadTime > 1)
        {
            CreateBullet(GameManager.gameManager.bulletSizeSmall, totalProp.GunPower, totalProp.ShotRange, GameManager.gameManager.bulletSpeedSmall, transform.position, transform.forward);
            CreateBullet(GameManager.gameManager.bulletSizeSmall, totalProp.GunPower, totalProp.ShotRange, GameManager.gameManager.bulletSpeedSmall, transform.position, -transform.forward);
            reloadTime = 0;
        }
        CannonAnim();
    }

    public void CannonAnim()
    {
        AnimationManager.Instance.CannonAnimation(GetComponent<SkinnedMeshRenderer>());
    }

    /// <summary>
    /// Stats, owner and start position are set before Move, because Move reads range and speed to
    /// time the flight. ship lets a hit ship ignore its own shots and credit the shooter.
    /// </summary>
    public GameObject CreateBullet(float scale, float power, float range, float speed, Vector3 createPos, Vector3 direction)
    {
        GameObject bullet = GameManager.BulletPool.CreateObject(createPos);
        bullet.GetComponent<MeshRenderer>().enabled = true;
        bullet.transform.localScale = new Vector3(scale, scale, scale);

        Bullet b = bullet.GetComponent<Bullet>();
        b.power = power;
        b.range = range;
        b.speed = speed;
        b.ship = gameObject;
        b.starPos = createPos;
        b.Move(direction);
        return bullet;
    }
    /// <summary>
    /// Damage with no shake, used for rams.
    /// </summary>
    public void Hit(float power, GameObject o)
    {
        currentHealthPoint = currentHealthPoint - (power * GameManager.gameManager.shipDamageFactor);
        DeadState(currentHealthPoint, o);
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "Bullet")
        {
            // A ship's own bullets pass through it without effect.
            if (other.transform.GetComponent<Bullet>().ship != gameObject)
            {
                TakeDamage(other.transform.GetComponent<Bullet>().power, other.transform.GetComponent<Bullet>().ship, other.transform);
                GameManager.BulletPool.DestroyObject(other.gameObject);

                var destructionParticle = GameManager.DestructionPool.CreateObject(other.transform.position.ChangeY(.4f));
                GameManager.DestructionPool.DestroyObject(destructionParticle, 1);
            }
        }

        if (other.transform.tag == "Xp")
        {
            var xp = other.GetComponent<XpInfo>();
            // Each pickup type sets a heal percent and a pool, and is returned only after
            // xpAnimTime so XpAnim can play on it. An unmatched type heals 0.
            float health = 0;
            if (xp.xpType == EnumManager.XpType.SmalXp)
            {
                health = GameManager.gameManager.smallXpHealth;
                GameManager.XpSmallPool.DestroyObject(other.gameObject, GameManager.gameManager.xpAnimTime);
            }
            else if (xp.xpType == EnumManager.XpType.ShipXp)
            {
                health = GameManager.gameManager.shipXpHealth;
                GameManager.XpShipPool.DestroyObject(other.gameObject, GameManager.gameManager.xpAnimTime);
            }
            else if (xp.xpType == EnumManager.XpType.Medium)
            {
                health = GameManager.gameManager.mediumXpHealth;
                GameManager.XpMediumPool.DestroyObject(other.gameObject, GameManager.gameManager.xpAnimTime);
            }
            if (!player)
                health *= GameManager.gameManager.AIXpHealthFactor;

            AnimationManager.Instance.XpAnim(other.transform, GameManager.gameManager.xpAnimTime, transform, shipHealthBarPos, xp.xp, health);
        }
    }
    /// <summary>
    /// healthCount is a percent of max health, clamped to max. For example, max 200 and count 15
    /// give +30 HP.
    /// </summary>
    public void XpHealth(float healthCount)
    {
        currentHealthPoint += totalProp.HealthPoint / 100 * healthCount;
        if (totalProp.HealthPoint < currentHealthPoint)
            currentHealthPoint = totalProp.HealthPoint;

        PercentHealth();
    }
    private void OnCollisionEnter(Collision other)
    {
        if (other.transform.CompareTag("Ship"))
        {
            // lastTouch ignores repeat contacts with the same ship for 2 s, until LastTouchNull
            // clears it. It holds one ship at a time.
            if (lastTouch != other.gameObject)
            {
                // Ram damage applies only when the hit lands within 80 degrees of our heading. The
                // rammer passes itself as o, so a ram kill's XP goes to the rammer.
                if (Vector3.Angle(-other.contacts[0].normal, transform.right) < 80)
                {
                    other.transform.GetComponent<BaseShipModel>().Hit(totalProp.HitPower, gameObject);
                }

                // An AI ship reports contact with its current target to its StateController.
                if (GetComponent<StateController>())
                {
                    StateController st = GetComponent<StateController>();
                    if (other.gameObject == st.target)
                    {
                        st.TouchShip();
                    }
                }

                transform.DOShakeRotation(0.2f, 20, 10, 90, true);
                lastTouch = other.gameObject;
                Invoke("LastTouchNull", 2);
            }
        }
    }
    void LastTouchNull()
    {
        lastTouch = null;
    }
    /// <summary>
    /// Loads carried-over state. xp goes into totalXp, which InvokeStart later splits into levels
    /// and progress for ships with isFirstStar false.
    /// </summary>
    public void ChangeShipVariable(int xp, int shipLevel, float currentSpeed, float currentHealthPoint, string nameString)
    {
        totalXp = xp;
        this.shipLevel = shipLevel;
        this.currentSpeed = currentSpeed;
        this.currentHealthPoint = currentHealthPoint;
        this.nameString = nameString;
    }

    /// <summary>
    /// This parameterless delegate takes precedence over System.Action inside the class, and
    /// DamageShipEvent and DeadShipEvent use it.
    /// </summary>
    public delegate void Action();
}
