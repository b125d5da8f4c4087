/*
 * Drives the player's side of the game through text commands sent to Program.Command by Play.Do:
 * naming and starting, joystick and key input, menu clicks, and the show query. Each test then
 * reads the ship, the UI objects held by PrefabManager, static GameManager fields, or console
 * output captured with Play.Output. Timing matters in several places. Firing is preceded by
 * Engine.Run(1.2f), and a death is followed by Engine.Run(3) before the next Start. Most tests
 * load quietly, so the only AI ships are the ones they place.
 */
using System;
using System.IO;
using System.Linq;
using PELNOTEC;
using UnityEngine;
using Xunit;

/// <summary>
/// The player's jobs, each run through the scene with the start's own commands.
/// </summary>
public class PlayerJobTests
{
    [Fact]
    public void StartMakesTheNamedSloopAndGivesBackKeptXp()
    {
        Play.Load(true);
        // Play.Load zeroes GameManager.playerXp, so the kept XP has to be set after it. Start is
        // expected to hand these 7 points to the new sloop.
        GameManager.playerXp = 7;
        BaseShipModel player = Play.Start("Tester");
        Engine.Run(1);

        Assert.Equal(EnumManager.ShipType.Sloop, player.shipType);
        Assert.Equal("Tester", player.nameString);
        Assert.Equal(7, player.totalXp);
        Assert.False(Play.Prefab.menuCanvas.activeSelf);
        Assert.True(Play.Prefab.inGameCanvas.activeSelf);
        Assert.StartsWith("1.Tester", Play.Prefab.scoreBoardTexts[0].text);
        Assert.Equal(Color.yellow, Play.Prefab.scoreBoardTexts[0].color);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void JoystickTurnsDrivesAndLettingGoStops()
    {
        Play.Load(true);
        BaseShipModel player = Play.Start();
        // The collider is off right after Start and is expected to be on, with the "Ship" tag,
        // after three seconds of sailing.
        Assert.False(player.GetComponent<Collider>().enabled);

        // Input (0, 1) should end with the heading between 265 and 275 degrees and the ship more
        // than 3 units along +z, staying within one unit of x = 0.
        Play.Do("joystick 0 1");
        Engine.Run(3);
        Assert.True(player.GetComponent<Collider>().enabled);
        Assert.Equal("Ship", player.tag);
        Assert.InRange(player.transform.eulerAngles.y, 265, 275);
        Assert.True(player.transform.position.z > 3);
        Assert.InRange(player.transform.position.x, -1, 1);

        // Centring the joystick is letting go, and three seconds is the time given for the speed
        // to reach exactly zero.
        Play.Do("joystick 0 0");
        Engine.Run(3);
        Assert.Equal(0, player.currentSpeed);
    }

    [Fact]
    public void SpaceFiresBroadsideThatSplashesOrHits()
    {
        Play.Load(true);
        BaseShipModel player = Play.Start();
        BaseShipModel target = Play.Ai(new Vector3(0, 0, 4));
        Engine.Run(1.2f);

        // Key down then up fires one broadside: two bullets, with the reload fill dropped below
        // 0.1.
        Play.Do("key space down");
        Play.Do("key space up");
        Assert.True(Play.Prefab.reloadObje.GetComponent<UnityEngine.UI.Image>().fillAmount < 0.1f);
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Bullet>().Length);
        Engine.Run(1);

        float hit = target.totalProp.HealthPoint - player.totalProp.GunPower;
        // The upper bound leaves up to two points for health regrown during the second that
        // passes. The other test in this suite that checks health regrowth shows that it does
        // regrow.
        Assert.InRange(target.currentHealthPoint, hit, hit + 2);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<ParticleSystem>(), p => p.name.StartsWith("WaterSplash"));
        Assert.Single(UnityEngine.Object.FindObjectsOfType<ParticleSystem>(), p => p.name.StartsWith("Destruction"));
    }

    [Fact]
    public void EachClassFiresItsOwnWay()
    {
        Play.Load(true);
        Play.Start();
        // Each TextXp click adds enough XP to unlock the next class choice: 20 XP for Medium, then
        // 50 more for Fighter.
        Play.Do("click TextXp 20");
        Play.Do("click SelectShip Medium");
        Play.Do("click TextXp 50");
        Play.Do("click SelectShip Fighter");
        Engine.Run(1.2f);
        Play.Do("fire down");
        Play.Do("fire up");
        Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<Bullet>().Length);

        // These class changes call ShipControl.SelectShip directly rather than going through a
        // menu click. The two-second wait lets the new ship finish appearing before it fires.
        Play.Player.GetComponent<ShipControl>().SelectShip(EnumManager.ShipType.Catapult);
        Engine.Run(2);
        Play.Do("fire down");
        Play.Do("fire up");
        float range = Play.Player.totalProp.ShotRange;
        // The Catapult fires three bullets: two at ShotRange and one at ShotRange times
        // sniperRange. The ranges are sorted so the comparison does not depend on the order
        // FindObjectsOfType returns them.
        Assert.Equal(new[] { range, range, range * Play.Game.sniperRange }, UnityEngine.Object.FindObjectsOfType<Bullet>().Select(b => b.range).OrderBy(r => r));

        Play.Player.GetComponent<ShipControl>().SelectShip(EnumManager.ShipType.BaterringRam);
        Engine.Run(2);
        Play.Do("fire down");
        Play.Do("fire up");
        BateringRam ram = (BateringRam)Play.Player;
        // The ram's bullets are invisible. Its hit shows as the fire effect playing and a speed
        // boost above 1.
        Assert.All(UnityEngine.Object.FindObjectsOfType<Bullet>(), b => Assert.False(b.GetComponent<MeshRenderer>().enabled));
        Assert.True(ram.fireEffects[0].isPlaying);
        Assert.True(ram.fireSpeedBoost > 1);
    }

    [Fact]
    public void SailingOverPickupGivesXpHealthAndText()
    {
        Play.Load(true);
        BaseShipModel player = Play.Start();
        Play.Do("joystick 1 0");
        player.currentHealthPoint = 50;
        // The pickup lies on the path set by joystick (1, 0). Health is lowered to 50 first, so
        // the heal from the pickup can be seen.
        GameManager.XpSmallPool.CreateObject(new Vector3(2, 0, 0));
        Engine.Run(1.5f);

        Assert.Equal(2, player.totalXp);
        Assert.True(player.currentHealthPoint > 52);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<TMPro.TextMeshPro>(), t => t.text == "+20");
        // 2 XP fills 2/3 of the bar. This agrees with GetXP(3) buying one level in the AI level-up
        // test.
        Assert.Equal(2f / 3, Play.Prefab.levelProgress.fillAmount, 3);
    }

    [Fact]
    public void SkillButtonsSpendPointsUntilTheMenuCloses()
    {
        Play.Load(true);
        BaseShipModel player = Play.Start();
        // 20 XP raises the player from level 1 to level 5, and the skill menu slides in to y = 0.
        Play.Do("click TextXp 20");
        Engine.Run(0.5f);
        Assert.Equal(0, Play.Prefab.animationObje.anchoredPosition.y);

        Play.Do("click GunPowerButton");
        Assert.Equal(player.shipProp.GunPower + Play.Game.damageUpgradeAmount, player.totalProp.GunPower);
        Assert.Same(Play.Prefab.ActiveSprite, Play.Prefab.Damage[0].sprite);
        Assert.Same(Play.Prefab.PasiveSprite, Play.Prefab.Damage[1].sprite);
        Assert.Equal("Damage Upgraded", Play.Prefab.upgradeText.text);
        Assert.True(Play.Prefab.upgradeImage.activeSelf);

        Play.Do("click RangeButton");
        // Forcing ReloadSpeed to 5 locks the reload button after this click. A second click is
        // refused with the "locked" message instead of spending.
        player.GetComponent<PlayerProperties>().playerProp.ReloadSpeed = 5;
        Play.Do("click ReloadButton");
        Assert.False(Play.Prefab.ReloadButton.interactable);
        Assert.Equal("ReloadButton is locked", Play.Do("click ReloadButton"));

        Play.Do("click HealthButton");
        Play.Do("click MoveSpeedButton");
        // The move-speed click is expected to spend nothing here.
        Assert.Equal(0, player.GetComponent<PlayerProperties>().playerProp.MovingSpeed);
        Engine.Run(2.5f);
        Assert.Equal(100, Play.Prefab.animationObje.anchoredPosition.y);
        Assert.False(Play.Prefab.upgradeImage.activeSelf);
        // The range point spent earlier widens the camera's field of view by rangeView, checked to
        // two decimals. Once the menu has slid back to y = 100, skill clicks get the "not open"
        // reply.
        Assert.Equal(Play.Game.fieldOfView + Play.Game.rangeView, Play.Prefab.cam.fieldOfView, 2);
        Assert.Equal("the level-up menu is not open", Play.Do("click MoveSpeedButton"));
    }

    [Fact]
    public void SelectShipKeepsNameXpLevelAndSkills()
    {
        Play.Load(true);
        BaseShipModel sloop = Play.Start();
        Play.Do("click TextXp 20");
        Play.Do("click GunPowerButton");
        Assert.True(Play.Prefab.upgradePanel.activeSelf);
        Properties skills = sloop.GetComponent<PlayerProperties>().playerProp;
        // The sloop's material is captured before the switch, so its fade can be watched after the
        // sloop is destroyed.
        Material sloopFade = sloop.GetComponent<Renderer>().material;

        string log = Play.Output(() => Play.Do("click SelectShip Medium"));
        Engine.Run(1);
        BaseShipModel medium = Play.Player;
        Assert.Contains("UpgradeShip {type=5}", log);
        // Unity's overloaded == reports a destroyed object as null even though the C# reference is
        // still held.
        Assert.True(sloop == null);
        Assert.Equal(EnumManager.ShipType.Medium, medium.shipType);
        Assert.Equal(("Tester", 20, 5), (medium.nameString, medium.totalXp, medium.shipLevel));
        Assert.Same(skills, medium.GetComponent<PlayerProperties>().playerProp);
        Assert.Equal(medium.shipProp.GunPower + Play.Game.damageUpgradeAmount, medium.totalProp.GunPower);
        Assert.False(Play.Prefab.upgradePanel.activeSelf);
        Color fadeLeft = sloopFade.color;
        Engine.Run(0.1f);
        // The color staying the same across 0.1 seconds shows that nothing keeps fading the
        // destroyed sloop's material.
        Assert.Equal(fadeLeft, sloopFade.color);

        Play.Do("click TextXp 45");
        // 45 more XP, 65 in all, is expected to bring the Medium ship to level 10. The show
        // command then lists Fighter and Tank as its next choices.
        Assert.Equal(10, medium.shipLevel);
        Assert.Contains("ship panel: MediumPanel (Fighter, Tank)", Play.Do("show"));
    }

    [Fact]
    public void PlayerDeathShowsAdLogsKeepsXpAndSavesHighScore()
    {
        Play.Load(true);
        BaseShipModel player = Play.Start();
        Play.Do("click TextXp 20");
        Engine.Run(1);
        // The hit and the frame that processes the death both run inside Output, so the ad and
        // analytics lines land in log.
        string log = Play.Output(() => { player.Hit(1000, null); Engine.Step(); });

        Assert.Contains("blank interstitial shown", log);
        foreach (string e in new[] { "ShowInterstitial", "DeadShipTime {time=0}", "DeadShipTimeInMinutes", "DeadShipLevel {level=5}", "DeadTypeShip {type=1}" })
            Assert.Contains(e, log);
        Assert.True(Play.Prefab.menuCanvas.activeSelf);
        Assert.Equal(20 * Play.Game.deadXpFactor, GameManager.playerXp);
        // The high score is the XP times 100 divided by 9.4, truncated to int: 2000 / 9.4 ≈
        // 212.77, which gives 212, formatted by ScoreK.
        Assert.Equal(LeaderBoardManager.ScoreK((int)(20 * 100 / 9.4f)), Play.Prefab.highScore.text);

        Engine.Run(3);
        // After three seconds the next Start gets back the XP kept at death, 10 of the 20.
        Assert.Equal(10, Play.Start().totalXp);
    }

    [Fact]
    public void FourthDeathBelowLevelSixReloadsTheScene()
    {
        Play.Load(true);
        PrefabManager first = Play.Prefab;
        for (int i = 0; i < 4; i++)
        {
            // Each round starts a ship, sinks it, then waits three seconds. The fourth round with
            // the ship below level 6 should load a new scene, which brings a new PrefabManager and
            // resets gameCount to 0.
            Play.Start().Hit(1000, null);
            Engine.Run(3);
        }
        Assert.NotSame(first, Play.Prefab);
        Assert.Equal(0, GameManager.gameCount);
    }

    [Fact]
    public void HighScoreOutlivesTheProgram()
    {
        Play.Load(true);
        Play.Prefab.HighScoreSave(47);
        // The scene is registered and loaded again without deleting PlayerPrefs.txt, so the high
        // score must come back from that file. The 47 was scaled to 4700 / 9.4 = 500.
        Scene.Register();
        Engine.LoadScene(0);
        Assert.Equal("500", Play.Prefab.highScore.text);
        Assert.Contains("score", File.ReadAllText("PlayerPrefs.txt"));
    }

    [Fact]
    public void CameraFollowsShakesOnDamageAndRendersDepth()
    {
        Play.Load(true);
        BaseShipModel player = Play.Start();
        Play.Do("joystick 1 0");
        Engine.Run(2);
        Transform cam = Play.Prefab.cameraObje.transform;
        // After two seconds of sailing, the camera sits exactly at the player's position plus
        // cameraPos.
        Assert.Equal(player.transform.position + Play.Game.cameraPos, cam.position);
        Assert.Equal(DepthTextureMode.Depth, Play.Prefab.cam.depthTextureMode);

        player.Hit(1, null);
        Engine.Run(0.1f);
        // A 1-point hit tilts the camera off its resting 52-degree pitch. Within another half
        // second it is expected to settle back to within one degree.
        Assert.NotEqual(0, Quaternion.Angle(cam.rotation, Quaternion.Euler(52, 0, 0)));
        Engine.Run(0.5f);
        Assert.Equal(0, Quaternion.Angle(cam.rotation, Quaternion.Euler(52, 0, 0)), 1);
    }

    [Fact]
    public void AdsAnalyticsAndFpsRunFromTheStart()
    {
        // A plain Play.Load spawns the full scene. Its start-up output includes the Facebook app
        // activation, and an "app resume" command logs that activation again.
        string log = Play.Output(() => Play.Load());
        Assert.Contains("[Facebook] ActivateApp", log);
        Assert.Contains("[Facebook] ActivateApp", Play.Output(() => Play.Do("app resume")));
        Assert.True(AdsManager.instance.interstitial.IsLoaded());

        AdsManager.instance.ShowInterstitial();
        Assert.False(AdsManager.instance.interstitial.IsLoaded());
        // Showing the interstitial unloads it. Five seconds is the time given for it to load
        // again.
        Engine.Run(5);
        Assert.True(AdsManager.instance.interstitial.IsLoaded());
        // The FPS label reads 20 ms per frame, and 1000 / 20 gives the 50 fps shown.
        Assert.Equal("20.0 ms (50 fps)", Engine.Labels.Single());
    }
}
