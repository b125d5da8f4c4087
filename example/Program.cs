// The start: loads the scene and plays Unity's part, running the frames and passing on what a
// player would touch, as typed commands read from standard input, one a line.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        // Invariant culture makes float.Parse read "0.5" with a dot and keeps the dot in the
        // "0.00" outputs, whatever the machine's locale is.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scene.Register();
        // Scene 0 is the builder that Scene.Register just bound, so Register must run first.
        Engine.LoadScene(0);
        // One frame runs before the first command, so the managers have started and the menu is up
        // when input arrives.
        Engine.Step();
        Console.WriteLine("Commands: name TEXT, start, joystick X Y, key space down|up, fire down|up, click BUTTON [ARG], app pause|resume, wait SECONDS, show, quit");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are skipped without an echo, so a script piped
            // in can carry its own notes.
            if (words.Length == 0 || words[0].StartsWith("#"))
                continue;
            // Each result is printed under an echo of its command, so a transcript pairs every
            // input with its output.
            Console.WriteLine("> " + line.Trim());
            // "quit" stops the loop before any command runs; end of input stops it too.
            if (words[0] == "quit")
                break;
            try
            {
                // A missing word (words[1] past the end) or a bad number throws here, and the
                // catch prints it so the session goes on.
                Console.WriteLine(Command(words, line.Trim()));
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e);
            }
        }
    }

    /// <summary>
    /// Runs one command and says what it did. Presses take one frame, as a touch does.
    /// </summary>
    public static string Command(string[] words, string line)
    {
        PrefabManager prefab = PrefabManager.prefabManager;
        UILevelManager ui = UILevelManager.uILevelManager;
        switch (words[0])
        {
            case "name":
                // The line is already trimmed and starts with "name", so Substring(4) drops that
                // word; "name  Ann  Lee" gives "Ann  Lee", keeping the inner spaces that the split
                // would lose.
                prefab.playerNameText.text = line.Substring(4).Trim();
                return "name: " + prefab.playerNameText.text;
            case "start":
                // Starting is refused unless the menu canvas is active, so a second "start" during
                // a round changes nothing.
                if (!prefab.menuCanvas.activeSelf)
                    return "the menu is not on screen";
                ui.StartGame();
                Engine.Step();
                return "round started";
            case "joystick":
                prefab.joystick.Horizontal = float.Parse(words[1]);
                prefab.joystick.Vertical = float.Parse(words[2]);
                // MoveButton is called only for a non-zero stick; "joystick 0 0" just zeroes both
                // axes.
                if (prefab.joystick.Horizontal != 0 || prefab.joystick.Vertical != 0)
                    ui.MoveButton();
                Engine.Step();
                return "joystick at " + prefab.joystick.Horizontal + " " + prefab.joystick.Vertical;
            case "key":
                // Only words[2] is read and words[1] is ignored, so any key name acts on Space,
                // and any word other than "down" releases it.
                if (words[2] == "down")
                    Engine.HeldKeys.Add(KeyCode.Space);
                else
                    Engine.HeldKeys.Remove(KeyCode.Space);
                Engine.Step();
                return "space " + words[2];
            case "fire":
                // Only "down" passes true; any other word releases the button.
                ui.FireState(words[1] == "down");
                Engine.Step();
                return "fire button " + words[1];
            case "click":
                string clicked = Click(words, prefab, ui);
                Engine.Step();
                return clicked;
            case "app":
                // No frame is stepped here, so pausing or resuming changes state without moving
                // time on.
                Engine.Pause(words[1] == "pause");
                return "app " + words[1];
            case "wait":
                Engine.Run(float.Parse(words[1]));
                return "waited " + words[1] + " s";
            case "show":
                // Show steps no frame, so looking never advances the game.
                return Show(prefab);
            default:
                return "unknown command: " + words[0];
        }
    }

    static string Click(string[] words, PrefabManager prefab, UILevelManager ui)
    {
        // The names are UILevelManager method names, called by reflection below, and their order
        // matches SkillButtons; "RangeButton" is index 4 and so checks prefab.RangeButton.
        string[] names = { "GunPowerButton", "HitPowerButton", "HealthButton", "MoveSpeedButton", "RangeButton", "ReloadButton" };
        int skill = Array.IndexOf(names, words[1]);
        if (skill >= 0)
        {
            if (!MenuOpen(prefab))
                return "the level-up menu is not open";
            // A locked button is reported and not invoked, as a real click on a non-interactable
            // button would do nothing.
            if (!SkillButtons(prefab)[skill].interactable)
                return words[1] + " is locked";
            // GetMethod matches the public method's exact name, and it is invoked with no
            // arguments.
            typeof(UILevelManager).GetMethod(words[1]).Invoke(ui, null);
            return "clicked " + words[1];
        }
        if (words[1] == "SelectShip")
        {
            // FindObjectsOfType returns only active objects, so only buttons on a visible panel
            // match; words[2] must equal the enum name exactly, e.g. "BaterringRam".
            GetEnum choice = UnityEngine.Object.FindObjectsOfType<GetEnum>().FirstOrDefault(g => g.type.ToString() == words[2]);
            if (choice == null)
                return "no " + words[2] + " button on screen";
            ui.SelectShip(choice);
            return "selected " + words[2];
        }
        if (words[1] == "TextXp")
        {
            ui.TextXp(int.Parse(words[2]));
            return "gave " + words[2] + " xp";
        }
        return "unknown button: " + words[1];
    }

    static string Show(PrefabManager prefab)
    {
        var s = new System.Text.StringBuilder();
        // Both canvases can be active at once, or neither, which prints "menuin-game" or an empty
        // value.
        s.AppendLine("canvas: " + (prefab.menuCanvas.activeSelf ? "menu" : "") + (prefab.inGameCanvas.activeSelf ? "in-game" : ""));
        s.AppendLine("high score: " + prefab.highScore.text);
        s.AppendLine("level: " + prefab.levelText.text + ", progress " + prefab.levelProgress.fillAmount.ToString("0.00") + ", reload " + prefab.reloadObje.GetComponent<Image>().fillAmount.ToString("0.00"));
        // Unity's null check also covers a player object that has been destroyed.
        BaseShipModel player = prefab.player == null ? null : prefab.player.GetComponent<BaseShipModel>();
        if (player == null)
            s.AppendLine("player: none");
        else
            s.AppendLine("player: " + Ship(player) + ", solid " + (player.GetComponent<Collider>() != null && player.GetComponent<Collider>().enabled ? "yes" : "no"));
        s.Append("skills:");
        string[] names = { "Damage", "Charge", "Health", "Speed", "Range", "Reload" };
        Image[][] pips = { prefab.Damage, prefab.Charge, prefab.Health, prefab.Speed, prefab.Range, prefab.Reload };
        Button[] skills = SkillButtons(prefab);
        for (int i = 0; i < names.Length; i++)
            s.Append(" " + names[i] + " " + pips[i].Count(p => p.sprite == prefab.ActiveSprite) + (skills[i].interactable ? "" : " (locked)"));
        s.AppendLine();
        GameObject[] panels = { prefab.upgradePanel, prefab.shortUpgradePanel, prefab.mediumUpgradePanel, prefab.longUpgradePanel };
        // Only the first active panel is reported.
        GameObject panel = panels.FirstOrDefault(p => p.activeSelf);
        // Every child of a ship panel is read for a GetEnum, which ShipPanel in Scene adds to each
        // button.
        s.AppendLine("level-up menu: " + (MenuOpen(prefab) ? "open" : "closed") + ", ship panel: " + (panel == null ? "none" : panel.name + " (" + string.Join(", ", Enumerable.Range(0, panel.transform.childCount).Select(i => panel.transform.GetChild(i).GetComponent<GetEnum>().type)) + ")"));
        s.AppendLine("banner: " + (prefab.upgradeImage.activeSelf ? prefab.upgradeText.text : "none"));
        // Empty rows are dropped, and yellow rows are flagged.
        s.AppendLine("scoreboard: " + string.Join(" | ", prefab.scoreBoardTexts.Where(t => t.text != "").Select(t => t.text + (t.color == Color.yellow ? " (yellow)" : ""))));
        Camera cam = prefab.cam;
        s.AppendLine("camera: " + cam.transform.position + ", field of view " + cam.fieldOfView.ToString("0.0"));
        foreach (AIControl ai in UnityEngine.Object.FindObjectsOfType<AIControl>())
            s.AppendLine("ai: " + Ship(ai.GetComponent<BaseShipModel>()) + ", state " + ai.GetComponent<StateController>().currentState.name);
        s.AppendLine("pickups: " + UnityEngine.Object.FindObjectsOfType<XpInfo>().Length + ", balls in flight: " + UnityEngine.Object.FindObjectsOfType<Bullet>().Length);
        // "(Clone)" is stripped so copies of one prefab group together; two playing WaterSplash
        // copies print "WaterSplash x2".
        s.AppendLine("effects: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<ParticleSystem>().Where(p => p.isPlaying || p.transform.parent == null).GroupBy(p => p.name.Replace("(Clone)", "")).Select(g => g.Key + " x" + g.Count())));
        s.Append("fps: " + string.Join(" ", Engine.Labels));
        return s.ToString();
    }

    /// <summary>
    /// The six skill buttons, in the order of the names Click and Show give them.
    /// </summary>
    static Button[] SkillButtons(PrefabManager prefab)
    {
        return new[] { prefab.DamageButton, prefab.ChargeButton, prefab.HealthButton, prefab.SpeedButton, prefab.RangeButton, prefab.ReloadButton };
    }

    static bool MenuOpen(PrefabManager prefab)
    {
        // The level-up menu is built at y 100, so it counts as open only once it has moved below
        // 50.
        return prefab.animationObje.anchoredPosition.y < 50;
    }

    static string Ship(BaseShipModel ship)
    {
        // eulerAngles.y lies in 0 to 360, and a value of 359.6 rounds to 360, which % 360 turns
        // into 0.
        return ship.shipType + " \"" + ship.nameString + "\" level " + ship.shipLevel + " xp " + ship.totalXp
            + " health " + ship.currentHealthPoint.ToString("0") + "/" + ship.totalProp.HealthPoint.ToString("0")
            + " at " + ship.transform.position + " heading " + Math.Round(ship.transform.eulerAngles.y) % 360;
    }
}
