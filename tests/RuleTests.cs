/*
 * Checks the number rules directly by calling manager and ship methods with chosen inputs, and
 * compares the results with sums built from GameManager's tuning fields. Scores pass through the
 * factor 100 / 9.4 before ScoreK formats them: 94 becomes 1000, 470 becomes 5000 and 47 becomes
 * 500. Each test loads a fresh quiet scene first, except the ScoreK and DeadTime checks, which
 * call static methods only.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on: stats, levels, death XP, the scoreboard, the high score, reloading,
/// analytics rounding and the ads switch.
/// </summary>
public class RuleTests
{
    [Fact]
    public void ScoreKShowsThousandsWithOneTruncatedDecimal()
    {
        // 1000 prints in full as "1000", while 1500 and 12345 switch to thousands with one
        // decimal.
        Assert.Equal("1000", LeaderBoardManager.ScoreK(1000));
        Assert.Equal("1.5k", LeaderBoardManager.ScoreK(1500));
        Assert.Equal("12.3k", LeaderBoardManager.ScoreK(12345));
    }

    /// <summary>
    /// Builds a Properties asset with all six point fields set to the same count.
    /// </summary>
    static Properties Points(float each)
    {
        Properties p = ScriptableObject.CreateInstance<Properties>();
        p.MovingSpeed = p.GunPower = p.HitPower = p.HealthPoint = p.ShotRange = p.ReloadSpeed = each;
        return p;
    }

    [Fact]
    public void SumPropertiesAddsPointsWithClassAndAiFactors()
    {
        Play.Load(true);
        GameManager g = Play.Game;
        BaseShipModel player = Play.Start();
        player.currentHealthPoint = 60;
        player.SumProperties(Points(2));
        Assert.Equal(2 * g.damageUpgradeAmount + 10, player.totalProp.GunPower);
        Assert.Equal(2 * g.reloadUpgradeAmount + 1, player.totalProp.ReloadSpeed, 4);
        Assert.Equal(2 * g.rangeUpgradeAmount + 8, player.totalProp.ShotRange);
        // The sloop's base health is 100. A ship at 60 health has taken 40 damage, and that damage
        // carries over when the new maximum is computed.
        Assert.Equal(2 * g.healthUpgradeAmount + 100 - 40, player.currentHealthPoint);

        BaseShipModel flame = Play.Ai(Vector3.zero);
        flame.shipType = EnumManager.ShipType.Flamethrower;
        Engine.Step();
        flame.SumProperties(Points(2));
        // For the AI flamethrower, speed and hit power are scaled by the AI factors. Its reload
        // bonus is ten times the normal bonus, and its range bonus is a quarter of it.
        Assert.Equal((2 * g.speedUpgradeAmount + 5) * g.aiSpeedFactor, flame.totalProp.MovingSpeed, 4);
        Assert.Equal((2 * g.chargeUpgradeAmount + 10) * g.aiDamageFactor, flame.totalProp.HitPower, 4);
        Assert.Equal(2 * g.reloadUpgradeAmount * 10 + 1, flame.totalProp.ReloadSpeed, 4);
        Assert.Equal(2 * g.rangeUpgradeAmount / 4 + 8, flame.totalProp.ShotRange, 4);
        flame.shipType = EnumManager.ShipType.BaterringRam;
        flame.SumProperties(Points(2));
        // As a BaterringRam, the same ship gets four times the reload bonus and a fifth of the
        // range bonus.
        Assert.Equal(2 * g.reloadUpgradeAmount * 4 + 1, flame.totalProp.ReloadSpeed, 4);
        Assert.Equal(2 * g.rangeUpgradeAmount / 5 + 8, flame.totalProp.ShotRange, 4);

        g.isPercent = true;
        player.SumProperties(Points(2));
        // With isPercent set, each point adds amount times 0.1 of the base value. For GunPower
        // that is 2 × damageUpgradeAmount × 0.1 × 10 on top of the base of 10.
        Assert.Equal(2 * g.damageUpgradeAmount * 0.1f * 10 + 10, player.totalProp.GunPower, 4);
        Assert.Equal(2 * g.healthUpgradeAmount * 0.1f * 100 + 100, player.totalProp.HealthPoint, 4);
    }

    [Fact]
    public void GetXpLevelsUpUntilAnUpgradeLevel()
    {
        Play.Load(true);
        BaseShipModel player = Play.Start();
        int levelUps = 0;
        // levelUps adds up the count passed by each event, so several levels gained in one call
        // are all counted.
        player.LevelUpgradeEvent += (count, level) => levelUps += count;
        player.GetXP(100);
        Assert.Equal((Play.Game.firstUpgrade, 4), (player.shipLevel, levelUps));
        player.GetXP(100);
        // At the first upgrade level, further XP is still added, reaching 200, but no level is
        // gained.
        Assert.Equal((Play.Game.firstUpgrade, 200), (player.shipLevel, player.totalXp));
        Assert.Equal("5", Play.Prefab.levelText.text);
    }

    [Fact]
    public void LeaderBoardKeepsTheTopInOrderAndThePlayerInTheLastSlot()
    {
        Play.Load(true);
        LeaderBoardManager board = LeaderBoardManager.leaderBoardManager;
        LeaderBoardManager.playerName = "Me";
        board.Add("Me", 1);
        for (int i = 1; i <= 5; i++)
            board.Add("Ai" + i, i * 94);
        string[] texts = System.Array.ConvertAll(Play.Prefab.scoreBoardTexts, t => t.text);
        // Five slots show four ranked entries. The player, outside the top four, fills the last
        // slot without a rank number and in yellow. A score of 1 shows as 10, because 100 / 9.4 ≈
        // 10.6.
        Assert.Equal(new[] { "1.Ai5 : 5.0k", "2.Ai4 : 4.0k", "3.Ai3 : 3.0k", "4.Ai2 : 2.0k", "Me : 10" }, texts);
        Assert.Equal(Color.yellow, Play.Prefab.scoreBoardTexts[4].color);

        board.ChangeScore("Me", 940);
        Assert.Equal("1.Me : 10.0k", Play.Prefab.scoreBoardTexts[0].text);
        board.Remove("Ai5");
        // Once Ai5 is removed, Ai1 moves up to rank 5 in white, with 94 showing as 1000.
        Assert.Equal("5.Ai1 : 1000", Play.Prefab.scoreBoardTexts[4].text);
        Assert.Equal(Color.white, Play.Prefab.scoreBoardTexts[4].color);
    }

    [Fact]
    public void HighScoreOnlyRises()
    {
        Play.Load(true);
        Play.Prefab.HighScoreSave(47);
        // 10 scales to about 106, which is below the stored 500, so the stored value stays.
        Play.Prefab.HighScoreSave(10);
        Assert.Equal("500", Play.Prefab.highScore.text);
        Assert.Equal(500, PlayerPrefs.GetFloat("score"), 2);
    }

    [Fact]
    public void ReloadGameWaitsForTheFourthRoundBelowLevelSix()
    {
        Play.Load(true);
        BaseShipModel player = Play.Start();
        player.shipLevel = 6;
        GameManager.gameCount = 3;
        PrefabManager scene = Play.Prefab;
        // At level 6 the fourth round only raises gameCount to 4 and keeps the same scene.
        Play.Game.ReloadGame();
        Engine.Step();
        Assert.Same(scene, Play.Prefab);
        Assert.Equal(4, GameManager.gameCount);
    }

    [Fact]
    public void DeadTimeIsLoggedInWholeTensAndMinutes()
    {
        // 137.9 seconds is logged as 130 in whole tens, and as 2 minutes since 137.9 / 60 ≈ 2.3.
        string log = Play.Output(() => FBAnalyticsManager.DeadTime(137.9f));
        Assert.Contains("DeadShipTime {time=130}", log);
        Assert.Contains("DeadShipTimeInMinutes {time=2}", log);
    }

    [Fact]
    public void RemoveAdsKeepsTheInterstitialBack()
    {
        Play.Load(true);
        AdsManager.removeAds = true;
        // With removeAds set, showing the ad prints nothing and the interstitial stays loaded.
        string log = Play.Output(() => AdsManager.instance.ShowInterstitial());
        Assert.Equal("", log);
        Assert.True(AdsManager.instance.interstitial.IsLoaded());
    }
}
