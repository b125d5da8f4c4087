using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads a fresh scene the way the start does and drives it with the start's own commands.
/// </summary>
static class Play
{
    public static PrefabManager Prefab => PrefabManager.prefabManager;
    public static GameManager Game => GameManager.gameManager;
    public static BaseShipModel Player => Prefab.player.GetComponent<BaseShipModel>();

    /// <summary>
    /// quiet keeps AI ships and pickups from appearing, for tests that place their own.
    /// </summary>
    public static void Load(bool quiet = false)
    {
        File.Delete("PlayerPrefs.txt");
        GameManager.playerXp = 0;
        GameManager.gameCount = 0;
        AdsManager.removeAds = false;
        Random.InitState(7);
        Scene.Register();
        Engine.LoadScene(0);
        Engine.Step();
        if (quiet)
        {
            Game.maxShipCreate = 0;
            Game.maxXpCreate = 0;
        }
        Engine.Errors.Clear();
    }

    /// <summary>
    /// What the game printed while act ran.
    /// </summary>
    public static string Output(System.Action act)
    {
        TextWriter console = System.Console.Out;
        StringWriter output = new StringWriter();
        System.Console.SetOut(output);
        try { act(); }
        finally { System.Console.SetOut(console); }
        return output.ToString();
    }

    public static string Do(string line)
    {
        return Program.Command(line.Split(' '), line);
    }

    public static BaseShipModel Start(string name = "Tester")
    {
        Do("name " + name);
        Do("start");
        return Player;
    }

    /// <summary>
    /// An AI ship as ShipCreate makes one, placed where the test wants it.
    /// </summary>
    public static BaseShipModel Ai(Vector3 position, float heading = 0)
    {
        GameObject ship = Object.Instantiate(Prefab.shipClass.Sloop, position, Quaternion.Euler(0, heading, 0));
        ShipCreate.shipCreate.SetAI(ship);
        return ship.GetComponent<BaseShipModel>();
    }
}
