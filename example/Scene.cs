// Builds in code what the Unity scene and its assets would hold: the managers, the camera, the
// joystick, the UI, the prefabs (under an inactive root, so they never run themselves), the AI's
// states and the game's settings. Art is left out: renderers and sprites are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// The inactive root that Build creates; Prefab parents every template under it.
    /// </summary>
    static Transform prefabs;

    public static void Register()
    {
        Engine.RegisterScene(0, Build);
    }

    static void Build()
    {
        prefabs = new GameObject("Prefabs").transform;
        // Templates under an inactive root never run Awake or Update. Instantiate copies keep
        // their own active flag and are not parented to this root, so the copies are live.
        prefabs.gameObject.SetActive(false);

        // Fields are filled while the object is inactive, so every Awake sees them set.
        GameObject managers = new GameObject("Managers");
        managers.SetActive(false);
        PrefabManager prefab = managers.AddComponent<PrefabManager>();
        GameManager game = managers.AddComponent<GameManager>();
        managers.AddComponent<LeaderBoardManager>();
        managers.AddComponent<UILevelManager>();
        AnimationManager animation = managers.AddComponent<AnimationManager>();
        managers.AddComponent<EnumManager>();
        managers.AddComponent<AdsManager>();
        managers.AddComponent<FBAnalyticsManager>();
        managers.AddComponent<ShipCreate>();
        managers.AddComponent<XpCreate>();
        managers.AddComponent<FPSDisplay>();

        // The camera and joystick are created active at the root and stored on PrefabManager
        // before the managers are switched on.
        prefab.cameraObje = new GameObject("Main Camera");
        prefab.cameraObje.AddComponent<Camera>();
        prefab.cameraObje.AddComponent<DepthTexture>();
        prefab.joystick = new GameObject("Joystick").AddComponent<Joystick>();
        BuildUI(prefab);
        BuildPrefabs(prefab);
        BuildStates(prefab);
        // File.ReadAllText inside Settings throws if Names.txt is not beside the program, and the
        // scene build fails with it.
        Settings(game);

        // Both death curves and the XP curve run from 0 to 1 over one second.
        animation.deadAnim1Curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        animation.deadAnim2Curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        animation.xpAnimY = AnimationCurve.Linear(0, 0, 1, 1);
        animation.shipDeadAnimTime = 2;

        // Activating the object runs Awake on every manager, with all the fields above already
        // set.
        managers.SetActive(true);
    }

    /// <summary>
    /// The RectTransform is added when the object is created, before the UI component, and a null
    /// parent leaves it at the root.
    /// </summary>
    static T Ui<T>(string name, Transform parent) where T : Component
    {
        GameObject o = new GameObject(name, typeof(RectTransform));
        o.transform.SetParent(parent);
        return o.AddComponent<T>();
    }

    static GameObject Panel(string name, Transform parent)
    {
        GameObject o = new GameObject(name, typeof(RectTransform));
        o.transform.SetParent(parent);
        return o;
    }

    static void BuildUI(PrefabManager prefab)
    {
        // The menu canvas stays active, so the game opens on the menu.
        prefab.menuCanvas = Panel("MenuCanvas", null);
        prefab.highScore = Ui<TextMeshProUGUI>("HighScore", prefab.menuCanvas.transform);
        prefab.playerNameText = Ui<TextMeshProUGUI>("PlayerName", prefab.menuCanvas.transform);
        prefab.playerNameText.text = "Player";

        prefab.inGameCanvas = Panel("InGameCanvas", null);
        Transform canvas = prefab.inGameCanvas.transform;
        prefab.reloadObje = Ui<Image>("Reload", canvas).gameObject;
        prefab.levelProgress = Ui<Image>("LevelProgress", canvas);
        // The level bar starts empty.
        prefab.levelProgress.fillAmount = 0;
        prefab.levelText = Ui<TextMeshProUGUI>("LevelText", canvas);
        prefab.upgradeImage = Ui<Image>("UpgradeImage", canvas).gameObject;
        prefab.upgradeText = Ui<TextMeshProUGUI>("UpgradeText", prefab.upgradeImage.transform);
        // The banner starts hidden; Show prints "none" while it is inactive.
        prefab.upgradeImage.SetActive(false);

        prefab.scoreboard = (RectTransform)Panel("Scoreboard", canvas).transform;
        prefab.scoreboard.anchoredPosition = new Vector2(-188.9f, -286.56f);
        // Five rows, the same number as LeaderBoardCount in Settings.
        prefab.scoreBoardTexts = new TextMeshProUGUI[5];
        for (int i = 0; i < prefab.scoreBoardTexts.Length; i++)
            prefab.scoreBoardTexts[i] = Ui<TextMeshProUGUI>("Score" + i, prefab.scoreboard);

        prefab.animationObje = (RectTransform)Panel("LevelUpMenu", canvas).transform;
        // At y 100 the menu is closed by MenuOpen's test of below 50.
        prefab.animationObje.anchoredPosition = new Vector2(0, 100);
        prefab.skillPanel = Panel("SkillPanel", prefab.animationObje);
        Transform skills = prefab.skillPanel.transform;
        // Two distinct sprites; Show counts lit pips by comparing against ActiveSprite.
        prefab.ActiveSprite = new Sprite { name = "Active" };
        prefab.PasiveSprite = new Sprite { name = "Pasive" };
        // This order matches SkillButtons and the pip arrays that Show pairs with it.
        prefab.DamageButton = Skill("Damage", skills, out prefab.Damage);
        prefab.ChargeButton = Skill("Charge", skills, out prefab.Charge);
        prefab.HealthButton = Skill("Health", skills, out prefab.Health);
        prefab.SpeedButton = Skill("Speed", skills, out prefab.Speed);
        prefab.RangeButton = Skill("Range", skills, out prefab.Range);
        prefab.ReloadButton = Skill("Reload", skills, out prefab.Reload);
        prefab.damageColor = new Color(1, 0.3f, 0.3f);
        prefab.chargeColor = new Color(1, 0.6f, 0.2f);
        prefab.healthColor = new Color(0.3f, 1, 0.3f);
        prefab.speedColor = new Color(0.3f, 0.8f, 1);
        prefab.rangeColor = new Color(0.8f, 0.4f, 1);
        prefab.reloadColor = new Color(1, 1, 0.3f);

        // The first panel offers three classes and the others two each; every panel starts hidden.
        prefab.upgradePanel = ShipPanel("SloopPanel", canvas, EnumManager.ShipType.Short, EnumManager.ShipType.Medium, EnumManager.ShipType.Long);
        prefab.shortUpgradePanel = ShipPanel("ShortPanel", canvas, EnumManager.ShipType.Flamethrower, EnumManager.ShipType.BaterringRam);
        prefab.mediumUpgradePanel = ShipPanel("MediumPanel", canvas, EnumManager.ShipType.Fighter, EnumManager.ShipType.Tank);
        prefab.longUpgradePanel = ShipPanel("LongPanel", canvas, EnumManager.ShipType.Catapult, EnumManager.ShipType.Trebuchet);
        // The in-game canvas is hidden so that only the menu shows until "start".
        prefab.inGameCanvas.SetActive(false);
        prefab.ocean = new GameObject("Ocean");
    }

    static Button Skill(string name, Transform parent, out Image[] pips)
    {
        Button button = Ui<Button>(name + "Button", parent);
        // Six pips per skill, the same as maxUpgradeLevel.
        pips = new Image[6];
        for (int i = 0; i < pips.Length; i++)
            pips[i] = Ui<Image>(name + i, button.transform);
        return button;
    }

    static GameObject ShipPanel(string name, Transform parent, params EnumManager.ShipType[] types)
    {
        GameObject panel = Panel(name, parent);
        foreach (EnumManager.ShipType type in types)
        {
            Button button = Ui<Button>(type.ToString(), panel.transform);
            // The GetEnum component carries the class that a SelectShip click reads.
            button.gameObject.AddComponent<GetEnum>().type = type;
        }
        panel.SetActive(false);
        return panel;
    }

    static GameObject Prefab(string name, string tag = "Untagged")
    {
        GameObject o = new GameObject(name);
        o.transform.SetParent(prefabs);
        // Pickups, bullets and ships receive the tags "Xp", "Bullet" and "Ship" here.
        o.tag = tag;
        return o;
    }

    static GameObject Child(GameObject parent, string name, Vector3 position, float yRotation = 0)
    {
        GameObject o = new GameObject(name);
        o.transform.SetParent(parent.transform);
        // Template roots sit at the origin, so the world position given here is also the offset
        // from the parent.
        o.transform.position = position;
        o.transform.rotation = Quaternion.Euler(0, yRotation, 0);
        return o;
    }

    static void Sphere(GameObject o, float radius, bool trigger)
    {
        SphereCollider collider = o.AddComponent<SphereCollider>();
        collider.radius = radius;
        collider.isTrigger = trigger;
    }

    static GameObject Pickup(string name, EnumManager.XpType type, int xp)
    {
        GameObject o = Prefab(name, "Xp");
        XpInfo info = o.AddComponent<XpInfo>();
        info.xpType = type;
        info.xp = xp;
        // A trigger sphere of radius 0.5 marks the pickup's reach.
        Sphere(o, 0.5f, true);
        return o;
    }

    static GameObject Effect(string name)
    {
        GameObject o = Prefab(name);
        o.AddComponent<ParticleSystem>();
        return o;
    }

    static void BuildPrefabs(PrefabManager prefab)
    {
        prefab.bullet = Prefab("Bullet", "Bullet");
        prefab.bullet.AddComponent<Bullet>();
        prefab.bullet.AddComponent<MeshRenderer>();
        // The bullet is a trigger of radius 1, with an inactive Flames child.
        Sphere(prefab.bullet, 1, true);
        Child(prefab.bullet, "Flames", Vector3.zero).SetActive(false);

        // Small and medium pickups hold 2 and 5 XP; ShipXp holds 0 here.
        prefab.smallXp = Pickup("SmallXp", EnumManager.XpType.SmalXp, 2);
        prefab.mediumXp = Pickup("MediumXp", EnumManager.XpType.Medium, 5);
        prefab.shipXp = Pickup("ShipXp", EnumManager.XpType.ShipXp, 0);
        prefab.xpText = Prefab("XpText");
        prefab.xpText.AddComponent<TextMeshPro>();

        prefab.shipHealthBar = Prefab("HealthBar");
        Child(prefab.shipHealthBar, "Bar", Vector3.zero).AddComponent<SpriteRenderer>();
        Child(prefab.shipHealthBar, "Name", Vector3.zero).AddComponent<TextMeshPro>();
        prefab.waterSplash = Effect("WaterSplash");
        prefab.destruction = Effect("Destruction");
        prefab.damaged = Effect("Damaged");
        prefab.deadShipSplash = Effect("DeadShipSplash");

        // Ships sail along their right axis and fire broadsides along forward and back.
        PrefabManager.ShipClass ships = new PrefabManager.ShipClass();
        // The arguments are speed, rotation, gun, hit, health, range and reload; the Raft moves at
        // 4 with 80 health and range 6. Ships given no cannon positions get an empty cannonPos.
        ships.Raft = Ship<BaseShipModel>(EnumManager.ShipType.Raft, 4, 5, 6, 6, 80, 6, 0.8f);
        ships.Sloop = Ship<BaseShipModel>(EnumManager.ShipType.Sloop, 5, 5, 10, 10, 100, 8, 1);
        ships.Short = Ship<BaseShipModel>(EnumManager.ShipType.Short, 6, 6, 12, 15, 110, 6, 1.2f);
        ships.Flamethrower = Ship<BaseShipModel>(EnumManager.ShipType.Flamethrower, 6, 6, 6, 15, 130, 4, 3);
        ships.Medium = Ship<BaseShipModel>(EnumManager.ShipType.Medium, 5, 5, 14, 10, 130, 8, 1);
        ships.Tank = Ship<BaseShipModel>(EnumManager.ShipType.Tank, 4, 4, 16, 15, 200, 8, 0.8f);
        ships.Long = Ship<BaseShipModel>(EnumManager.ShipType.Long, 5, 5, 12, 8, 100, 10, 0.8f);
        ships.Trebuchet = Ship<BaseShipModel>(EnumManager.ShipType.Trebuchet, 4, 4, 20, 8, 110, 12, 0.6f);
        // The Fighter has two starboard cannons (z 1, yaw 0) and two port cannons (z -1, yaw 180).
        ships.Fighter = Ship<Fighter>(EnumManager.ShipType.Fighter, 5, 5, 14, 12, 150, 8, 1,
            new Vector3(0.5f, 0.5f, 1), new Vector3(-0.5f, 0.5f, 1), new Vector3(0.5f, 0.5f, -1), new Vector3(-0.5f, 0.5f, -1));
        // The Catapult's third cannon sits at the bow (x 1), where yaw 90 turns its forward onto
        // +x.
        ships.Catapult = Ship<Catapult>(EnumManager.ShipType.Catapult, 5, 5, 14, 8, 110, 10, 0.8f,
            new Vector3(0, 0.5f, 1), new Vector3(0, 0.5f, -1), new Vector3(1, 0.5f, 0));
        ships.BatteringRam = Ship<BateringRam>(EnumManager.ShipType.BaterringRam, 7, 6, 8, 30, 150, 3, 1, new Vector3(1, 0.5f, 0));
        BateringRam ram = ships.BatteringRam.GetComponent<BateringRam>();
        // Each cannon gets one flame effect child, placed at the cannon and added to fireEffects.
        foreach (Transform cannon in ram.cannonPos)
            ram.fireEffects.Add(Child(cannon.gameObject, "Flame", cannon.position).AddComponent<ParticleSystem>());
        prefab.shipClass = ships;
    }

    /// <summary>
    /// A cannon's forward is the way it fires: z for the starboard side, -z for port, x for the bow.
    /// </summary>
    static GameObject Ship<T>(EnumManager.ShipType type, float speed, float rotate, float gun, float hit, float health, float range, float reload, params Vector3[] cannons) where T : BaseShipModel
    {
        GameObject o = Prefab(type.ToString(), "Ship");
        T ship = o.AddComponent<T>();
        ship.shipType = type;
        // The health bar sits 2 units up.
        ship.shipHealthBarPos = 2;
        // Each class gets its own Properties instance holding its base stats.
        Properties prop = ScriptableObject.CreateInstance<Properties>();
        prop.MovingSpeed = speed;
        prop.RotateSpeed = rotate;
        prop.GunPower = gun;
        prop.HitPower = hit;
        prop.HealthPoint = health;
        prop.ShotRange = range;
        prop.ReloadSpeed = reload;
        ship.shipProp = prop;
        ship.cannonPos = new Transform[cannons.Length];
        for (int i = 0; i < cannons.Length; i++)
            ship.cannonPos[i] = Child(o, "Cannon" + i, cannons[i], cannons[i].z < 0 ? 180 : cannons[i].z > 0 ? 0 : 90).transform;
        ship.damagedEffectPos = Child(o, "DamagedEffectPos", new Vector3(0, 1, 0)).transform;
        // This is a blank mesh that reports one blend shape.
        o.AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh { blendShapeCount = 1 };
        // A solid, non-trigger sphere of radius 1; Show reports it as "solid" while it is enabled.
        Sphere(o, 1, false);
        return o;
    }

    static State NewState(string name, Color color, params Galvilix.Action[] actions)
    {
        State state = ScriptableObject.CreateInstance<State>();
        state.name = name;
        state.sceneGizmoColor = color;
        state.actions = actions;
        return state;
    }

    static Transition[] Go(Decision decision, params State[] states)
    {
        // Each state gets a single transition: one decision with the states it may pick.
        return new[] { new Transition { decision = decision, stateList = new List<State>(states) } };
    }

    static void BuildStates(PrefabManager prefab)
    {
        Galvilix.Action move = ScriptableObject.CreateInstance<MoveAction>();
        Galvilix.Action fire = ScriptableObject.CreateInstance<FireAction>();
        State remain = NewState("Remain", Color.grey);
        State look = NewState("Look", Color.white, move);
        State shipFind = NewState("ShipFind", Color.yellow, move);
        State chase = NewState("Chase", Color.red, move, fire);
        State escape = NewState("Escape", Color.green, move, fire);
        // Remain has no actions and no transitions of its own.
        remain.actions = new Galvilix.Action[0];
        remain.transitions = new Transition[0];
        // Look leads to Remain or ShipFind; ShipFind leads to Escape, Chase or Look; Chase and
        // Escape each lead back to Remain or ShipFind.
        look.transitions = Go(ScriptableObject.CreateInstance<LookDecision>(), remain, shipFind);
        shipFind.transitions = Go(ScriptableObject.CreateInstance<ShipFindDecision>(), escape, chase, look);
        chase.transitions = Go(ScriptableObject.CreateInstance<ChaseDecision>(), remain, shipFind);
        escape.transitions = Go(ScriptableObject.CreateInstance<EscapeDecision>(), remain, shipFind);
        // ShipCreate.SetAI reads these two states for every AI ship.
        prefab.lookState = look;
        prefab.remain = remain;
    }

    /// <summary>
    /// maxUpgradeLevel is 6 because the skill buttons lock at 6, and 6 x 6 points cover the
    /// maxLevel - 1 level-ups an AI ship spends.
    /// </summary>
    static void Settings(GameManager game)
    {
        game.shipAcceleration = 5;
        game.shipRotateSlow = 0.05f;
        game.shipMoveSpeedFactor = 4;
        game.shipRotateSpeedFactor = 10;
        game.damagedPercent = 0.5f;
        game.healthRegenFactor = 2;
        game.deadXpFactor = 0.5f;
        game.maxZchange = 5;
        game.maxXchange = 5;
        game.animSpeed = 20;
        game.xpAnimTime = 0.5f;
        game.shipDamageFactor = 1;
        game.shipReloadFactor = 1;
        game.xpCreateTime = 0.2f;
        game.maxXpCreate = 60;
        game.xpCreateLenght = 40;
        game.smallXpHealth = 2;
        game.mediumXpHealth = 5;
        game.shipXpHealth = 20;
        game.AIXpHealthFactor = 0.5f;
        // A new AI ship is tried every 2 seconds while fewer than 6 are sailing, at x and z drawn
        // from -40 to 40.
        game.shipCreateTime = 2;
        game.maxShipCreate = 6;
        game.shipCreateLenght = 40;
        game.firstUpgrade = 5;
        game.secondUpgrade = 10;
        game.levelUpSum = 2;
        game.maxLevel = 30;
        game.maxUpgradeLevel = 6;
        game.damageUpgradeAmount = 2;
        game.chargeUpgradeAmount = 5;
        game.healthUpgradeAmount = 20;
        game.speedUpgradeAmount = 0.5f;
        game.rangeUpgradeAmount = 1;
        game.reloadUpgradeAmount = 0.2f;
        game.bulletSizeSmall = 0.3f;
        game.bulletSizeMedium = 0.4f;
        game.bulletSizeLarge = 0.5f;
        game.bulletSpeedSmall = 10;
        game.bulletSpeedMedium = 12;
        game.bulletSpeedLarge = 20;
        game.bulletCurve = AnimationCurve.Linear(0, 0, 1, 1);
        game.LeaderBoardCount = 5;
        // FireAction doubles the range of Long, Catapult and Trebuchet ships, so a Trebuchet's
        // range of 12 becomes 24.
        game.sniperRange = 2;
        game.oceanAreaLength = 50;
        game.overlapRadius = 10;
        game.sniperOverlapRadius = 15;
        game.fieldOfView = 60;
        game.sniperFieldOfView = 70;
        game.rangeView = 2;
        // The camera offset is 20 units up and 15 back.
        game.cameraPos = new Vector3(0, 20, -15);
        game.green = Color.green;
        game.red = Color.red;
        game.aiSpeedFactor = 0.8f;
        game.aiDamageFactor = 0.7f;
        game.aiHealthFactor = 0.8f;
        game.maxXPFactor = 0.5f;
        game.dropXpFactor = 0.5f;
        game.killXpFactor = 0.3f;
        // The text is read from Names.txt in the program's own directory.
        game.textAsset = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Names.txt")));
    }
}
