/*
 * Exercises the AI ships end to end: each test loads a fresh scene with Play.Load, places sloops
 * with Play.Ai, advances the scene with Engine.Step or Engine.Run, then checks positions, health,
 * XP, state names or what a decision object returns. With Play.Load(true) nothing spawns by
 * itself, so every ship AiShips finds is one the test placed. The decision tests either disable
 * the StateController or call Decide directly, so the scene's own loop cannot move the target or
 * overwrite lastGoPos between calls. The tests share static managers such as GameManager and
 * LeaderBoardManager, and the assembly attribute in Play.cs makes them run one after another.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The AI ships' jobs and the decisions they rest on, through the scene's states.
/// </summary>
public class AiJobTests
{
    /// <summary>
    /// Queries the scene again on every read, so each use sees ships spawned or destroyed since the
    /// last one; AiShips[0] and AiShips.Length in one test are separate queries.
    /// </summary>
    static AIControl[] AiShips => Object.FindObjectsOfType<AIControl>();

    [Fact]
    public void ShipCreateKeepsNamedAiShipsSailing()
    {
        Play.Load();
        // Play.Load() without quiet leaves ShipCreate spawning, and fifteen seconds is the time
        // given for the fleet to reach maxShipCreate.
        Engine.Run(15);
        Assert.Equal(Play.Game.maxShipCreate, AiShips.Length);
        string[] names = AiShips.Select(a => a.GetComponent<BaseShipModel>().nameString).ToArray();
        Assert.Equal(names.Length, names.Distinct().Count());
        Assert.All(names, n => Assert.True(LeaderBoardManager.leaderBoardManager.Contains(n)));

        // A 1000-point hit with a null attacker sinks the ship outright, and one frame is enough
        // for it to drop out of FindObjectsOfType.
        AiShips[0].GetComponent<BaseShipModel>().Hit(1000, null);
        Engine.Step();
        Assert.Equal(Play.Game.maxShipCreate - 1, AiShips.Length);
        // 2.1 seconds is the window allowed for ShipCreate to replace the sunk ship.
        Engine.Run(2.1f);
        Assert.Equal(Play.Game.maxShipCreate, AiShips.Length);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PickupInSightDrawsTheShipToCollectIt()
    {
        Play.Load(true);
        BaseShipModel ship = Play.Ai(Vector3.zero);
        // The pickup sits about 5.8 units from the ship, since sqrt(3² + 5²) ≈ 5.83. The 2 XP
        // expected after eight seconds match what the player gets from the same small pickup in
        // PlayerJobTests.
        GameManager.XpSmallPool.CreateObject(new Vector3(-3, 0, 5));
        Engine.Run(8);
        Assert.Equal(2, ship.totalXp);
    }

    [Fact]
    public void WeakerShipIsChasedAndFiredAtWhileItFlees()
    {
        Play.Load(true);
        BaseShipModel hunter = Play.Ai(Vector3.zero);
        BaseShipModel prey = Play.Ai(new Vector3(6, 0, 0));
        Engine.Step();
        // Raising the hunter to level 3 after the first frame makes it the stronger ship, so the
        // prey should flee and never chase.
        hunter.shipLevel = 3;
        bool fired = false;
        HashSet<string> preyStates = new HashSet<string>();
        for (int i = 0; i < 150; i++)
        {
            Engine.Step();
            preyStates.Add(prey.GetComponent<StateController>().currentState.name);
            // The |= latches on the first frame in which any of the hunter's bullets exists, so a
            // shot seen in any of the 150 frames counts even if it is gone by the end.
            fired |= Object.FindObjectsOfType<Bullet>().Any(b => b.ship == hunter.gameObject);
        }
        Assert.Same(prey.gameObject, hunter.GetComponent<StateController>().target);
        Assert.True(fired);
        Assert.Contains("Escape", preyStates);
        Assert.DoesNotContain("Chase", preyStates);
        Assert.Same(hunter.gameObject, prey.GetComponent<StateController>().target);
    }

    [Fact]
    public void LevelUpsSpendPointsAndFirstUpgradeChangesClass()
    {
        Play.Load(true);
        BaseShipModel sloop = Play.Ai(new Vector3(10, 0, 10));
        Engine.Step();
        sloop.GetXP(3);
        Properties points = sloop.GetComponent<PlayerProperties>().playerProp;
        // Spent sums all six point fields of the shared Properties object, so it counts every
        // point the ship has spent so far.
        float Spent() => points.GunPower + points.HitPower + points.HealthPoint + points.MovingSpeed + points.ShotRange + points.ReloadSpeed;
        Assert.Equal(1, Spent());

        // This brings the total to 18 XP, which the test expects to reach level 5 and the first
        // class change. The change replaces the GameObject, so the new ship is found again through
        // AiShips.
        sloop.GetXP(15);
        Engine.Run(1);
        BaseShipModel ship = AiShips.Single().GetComponent<BaseShipModel>();
        Assert.Contains(ship.shipType, new[] { EnumManager.ShipType.Short, EnumManager.ShipType.Medium, EnumManager.ShipType.Long });
        Assert.Equal((sloop.nameString, 18, 5), (ship.nameString, ship.totalXp, ship.shipLevel));
        // The same Properties instance must move to the new ship. Otherwise the points spent as a
        // sloop would be lost, and Spent would no longer read the new ship's skills.
        Assert.Same(points, ship.GetComponent<PlayerProperties>().playerProp);
        Assert.Equal(4, Spent());
        Assert.NotNull(ship.GetComponent<StateController>().currentState.actions);

        // With every field at maxUpgradeLevel no stat can take a point. GetXP runs on a background
        // thread so that a call that never returns fails the five-second Join instead of hanging
        // the run.
        points.GunPower = points.HitPower = points.HealthPoint = points.MovingSpeed = points.ShotRange = points.ReloadSpeed = Play.Game.maxUpgradeLevel;
        Thread levelUp = new Thread(() => ship.GetXP(10)) { IsBackground = true };
        levelUp.Start();
        Assert.True(levelUp.Join(5000));
        Assert.Equal(6 * Play.Game.maxUpgradeLevel, Spent());
    }

    [Fact]
    public void RamDamagesOnlyWithinEightyDegreesOfHeading()
    {
        Play.Load(true);
        BaseShipModel ram = Play.Ai(Vector3.zero);
        BaseShipModel rammed = Play.Ai(new Vector3(3, 0, 0));
        Engine.Step();
        // Moving the ram to 1.5 units puts the two hulls in contact. The rammed ship should lose
        // exactly the ram's HitPower, and the ram should take no damage.
        ram.transform.position = new Vector3(1.5f, 0, 0);
        Engine.Step();
        Assert.Equal(rammed.totalProp.HealthPoint - ram.totalProp.HitPower, rammed.currentHealthPoint, 0);
        Assert.Equal(ram.totalProp.HealthPoint, ram.currentHealthPoint);

        ram.transform.position = new Vector3(-20, 0, 0);
        // The ram is pulled 20 units clear, and 2.1 seconds pass before the second contact.
        Engine.Run(2.1f);
        // At 1 health any ram damage sinks the ship, so the hit shows up as kill XP on the ram,
        // ten times killXpFactor, truncated to int.
        rammed.currentHealthPoint = 1;
        ram.transform.rotation = rammed.transform.rotation;
        ram.transform.position = rammed.transform.position - rammed.transform.right * 1.5f;
        Engine.Step();
        Assert.Equal((int)(10 * Play.Game.killXpFactor), ram.totalXp);
    }

    [Fact]
    public void SinkingShipDropsXpCreditsItsKillerAndLeavesTheBoard()
    {
        Play.Load(true);
        BaseShipModel player = Play.Start();
        BaseShipModel ai = Play.Ai(new Vector3(0, 0, 3));
        // The StateController is disabled so the AI stays at (0, 0, 3), in the player's line of
        // fire.
        ai.GetComponent<StateController>().enabled = false;
        // The 1.2-second wait before firing matches the one SpaceFiresBroadsideThatSplashesOrHits
        // uses.
        Engine.Run(1.2f);
        ai.totalXp = 693;
        ai.currentHealthPoint = 1;
        Play.Do("key space down");
        Play.Do("key space up");
        Engine.Run(1);

        // From a ship holding 693 XP, the killer is credited 177 and a ShipXp pickup worth 296 is
        // dropped. The sunk name leaves the leaderboard at once, while the object lingers until
        // the extra 1.5 seconds have passed.
        Assert.Equal(177, player.totalXp);
        Assert.Equal(296, Object.FindObjectsOfType<XpInfo>().Single(x => x.xpType == EnumManager.XpType.ShipXp).xp);
        Assert.False(LeaderBoardManager.leaderBoardManager.Contains(ai.nameString));
        Engine.Run(1.5f);
        Assert.Empty(AiShips);
    }

    [Fact]
    public void SmallShipsSinkWorthTen()
    {
        Play.Load(true);
        BaseShipModel ai = Play.Ai(Vector3.zero);
        Engine.Step();
        ai.totalXp = 11;
        ai.Hit(1000, null);
        // A ship holding 11 XP is expected to drop a single pickup worth 5.
        Assert.Equal(5, Object.FindObjectsOfType<XpInfo>().Single().xp);
    }

    [Fact]
    public void HealthRegeneratesSmokesAndDrainsOutsideTheOcean()
    {
        Play.Load(true);
        BaseShipModel ai = Play.Ai(Vector3.zero);
        // The AI is frozen so it cannot wander into or out of the ocean area during the two
        // checks.
        ai.GetComponent<StateController>().enabled = false;
        Engine.Step();
        ai.Hit(50, null);
        Assert.NotNull(ai.damageEffectObj);
        float hurt = ai.currentHealthPoint;
        Engine.Run(10);
        Assert.True(ai.currentHealthPoint > hurt);
        Assert.Null(ai.damageEffectObj);

        // Placing the ship 5 units past oceanAreaLength on x puts it outside the ocean, where
        // health should fall within one second.
        ai.transform.position = new Vector3(Play.Game.oceanAreaLength + 5, 0, 0);
        float before = ai.currentHealthPoint;
        Engine.Run(1);
        Assert.True(ai.currentHealthPoint < before);
    }

    [Fact]
    public void ShipFindFleesStrongerChasesWeakerOrLooksAgain()
    {
        Play.Load(true);
        BaseShipModel me = Play.Ai(Vector3.zero);
        Engine.Step();
        StateController controller = me.GetComponent<StateController>();
        ShipFindDecision find = ScriptableObject.CreateInstance<ShipFindDecision>();
        // With no other ship placed, Decide returns 2, which is the "look again" case.
        Assert.Equal(2, find.Decide(controller));

        BaseShipModel other = Play.Ai(new Vector3(5, 0, 0));
        Engine.Step();
        // A freshly placed sloop 5 units away gives 1 and becomes controller.target.
        Assert.Equal(1, find.Decide(controller));
        Assert.Same(other.gameObject, controller.target);

        other.shipLevel = 2;
        Assert.Equal(0, find.Decide(controller));
        // Once the other ship is level 2, Decide returns 0. The escape point's negative x lies on
        // the side away from the other ship at +x.
        Assert.True(controller.lastGoPos.x < 0);

        other.shipLevel = 1;
        me.percentHealth = 0.1f;
        other.percentHealth = 0.1f;
        // With levels equal again but both ships at 10% health, Decide still returns 0.
        Assert.Equal(0, find.Decide(controller));
    }

    [Fact]
    public void SniperKeepsItsDistanceInLatchedPhases()
    {
        Play.Load(true);
        BaseShipModel sniper = Play.Ai(Vector3.zero);
        Engine.Step();
        // SelectShip replaces the sloop, so after half a second the Long-class ship is found again
        // through AiShips.
        sniper.GetComponent<ShipControl>().SelectShip(EnumManager.ShipType.Long);
        Engine.Run(0.5f);
        sniper = AiShips.Single().GetComponent<BaseShipModel>();
        BaseShipModel target = Play.Ai(new Vector3(40, 0, 0));
        StateController controller = sniper.GetComponent<StateController>();
        controller.enabled = false;
        Engine.Step();
        sniper.transform.position = Vector3.zero;
        sniper.transform.rotation = Quaternion.identity;
        controller.target = target.gameObject;
        ChaseDecision chase = ScriptableObject.CreateInstance<ChaseDecision>();
        // reach is the sniper's firing distance, ShotRange scaled by sniperRange. Each target
        // position below is a fraction of it.
        float reach = sniper.totalProp.ShotRange * Play.Game.sniperRange;

        target.transform.position = new Vector3(reach * 0.75f, 0, 0);
        // At 0.75 reach, Decide returns 0 and enters phase 3.
        Assert.Equal(0, chase.Decide(controller));
        Assert.Equal(3, controller.sniperState);

        target.transform.position = new Vector3(reach * 0.4f, 0, 0);
        // Moving the target in to 0.4 reach leaves the phase at 3, because a phase already set is
        // kept.
        Assert.Equal(0, chase.Decide(controller));
        Assert.Equal(3, controller.sniperState);

        controller.sniperState = 0;
        chase.Decide(controller);
        Assert.Equal(2, controller.sniperState);
        // From phase 0 at 0.4 reach, phase 2 is chosen and lastGoPos is zero, so the sniper holds
        // its place.
        Assert.Equal(Vector3.zero, controller.lastGoPos);

        target.transform.position = new Vector3(reach * 0.1f, 0, 0);
        controller.sniperState = 0;
        chase.Decide(controller);
        Assert.Equal(1, controller.sniperState);
        // From phase 0 at 0.1 reach, phase 1 is chosen and lastGoPos has negative x, which backs
        // away from the target at +x.
        Assert.True(controller.lastGoPos.x < 0);

        // Up to 60 further calls must bring the phase back to 0. The loop stops as soon as it
        // does.
        for (int i = 0; i < 60 && controller.sniperState != 0; i++)
            chase.Decide(controller);
        Assert.Equal(0, controller.sniperState);
    }

    [Fact]
    public void ShipPickupIsLeftWhenAShipComesClose()
    {
        Play.Load(true);
        BaseShipModel me = Play.Ai(Vector3.zero);
        Engine.Step();
        StateController controller = me.GetComponent<StateController>();
        LookDecision look = ScriptableObject.CreateInstance<LookDecision>();
        GameManager.XpShipPool.CreateObject(new Vector3(0, 0, 6));
        BaseShipModel other = Play.Ai(new Vector3(-9, 0, 0));
        Engine.Step();

        Assert.Equal(0, look.Decide(controller));
        // lastGoPos is an offset from the ship: adding the ship's position gives the pickup at (0,
        // 0, 6). The other ship, 9 units away, does not yet interrupt.
        Assert.Equal(new Vector3(0, 0, 6), controller.lastGoPos + me.transform.position);
        other.transform.position = new Vector3(-2, 0, 0);
        // With the other ship moved 2 units away, Decide returns 1 and the pickup is left.
        Assert.Equal(1, look.Decide(controller));
    }
}
