/*
 * Drives the game from standard input: Main builds the menu scene, then passes each line to
 * Command until input ends. Command first tries the commands that work in either scene, then, only
 * when PlayerController.Instance exists, the in-round ones that press the player's controls or
 * check HUD buttons. Any command that does not return early, including a malformed one, ends by
 * printing Usage. State reads the live objects and prints either the menu's or the round's view.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The start: opens the menu scene, then turns each typed line into what a player's fingers would do.
/// </summary>
public static class Program
{
    const string Usage = "usage: pref KEY N | upgrade N | play | menu | stick X Y | run on|off | wait S | jump S | light | heavy | take | throw | revive | win | death | laugh | state";

    public static void Main()
    {
        Scenes.Menu();
        Console.WriteLine(Usage);
        string line;
        // ReadLine returns null at end of input, which ends the loop.
        while ((line = Console.ReadLine()) != null)
            Command(line);
    }

    /// <summary>
    /// The invariant culture makes 0.5 parse the same on every machine; bad text throws
    /// FormatException, which Command catches.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    public static void Command(string line)
    {
        // Runs of spaces give no empty words, so a blank line leaves w empty and matches no case
        // in the first switch.
        var w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var player = PlayerController.Instance;
        try
        {
            switch (w.Length == 0 ? "" : w[0])
            {
                case "pref": PlayerPrefs.SetInt(w[1], (int)Number(w[2])); return;
                case "upgrade":
                    // First throws InvalidOperationException when no Stat has that index, and the
                    // catch below turns that into the usage line.
                    var stat = UnityEngine.Object.FindObjectsOfType<Stat>().First(s => s.statIndex == (int)Number(w[1]));
                    if (stat.btnUp.interactable) stat.Upgrade(); else Console.WriteLine("upgrade: the button is off");
                    return;
                case "play": Scenes.Game(); return;
                case "menu": Scenes.Menu(); return;
                case "wait": Engine.Run(Number(w[1])); return;
                case "state": State(); return;
            }
            if (player == null)
            {
                // A word counts as known when it appears between spaces in Usage, e.g. " jump " in
                // "| jump S |", so a known in-round command gets a hint instead of the full usage.
                Console.WriteLine(w.Length > 0 && Usage.Contains(" " + w[0] + " ") ? "not in a round: play first" : Usage);
                return;
            }
            // With a player present, a blank line makes w[0] throw IndexOutOfRangeException, which
            // is caught and ends in the usage line.
            switch (w[0])
            {
                case "stick":
                    CrossPlatformInputManager.SetAxis("Horizontal", Number(w[1]));
                    CrossPlatformInputManager.SetAxis("Vertical", Number(w[2]));
                    return;
                // The guard sends any word other than on or off on to the usage line; a missing
                // word throws and is caught.
                case "run" when w[1] == "on" || w[1] == "off": player.canRun = w[1] == "on"; return;
                case "jump":
                    // JumpEnergy is called, the engine then runs S seconds, then Jump is called,
                    // so S is the time between the two calls.
                    player.JumpEnergy();
                    Engine.Run(Number(w[1]));
                    player.Jump();
                    return;
                case "light": player.AtackLight(); return;
                case "heavy": player.AtackHeavy(); return;
                case "take":
                    // Take and throw act only when the HUD allows it: the take button must be
                    // interactable and the throw button active.
                    if (UIController.Instance.TakeButton.interactable) player.takeObject.Take(); else Console.WriteLine("take: the button is off");
                    return;
                case "throw":
                    if (UIController.Instance.ThrowButton.gameObject.activeSelf) player.takeObject.Throw(); else Console.WriteLine("throw: the button is hidden");
                    return;
                case "revive": SpawnPlayers.Instance.Revival(); return;
                case "win": player.WinAnimation(); return;
                case "death": player.Death(); return;
                case "laugh": player.PlayLaugh(); return;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is InvalidOperationException)
        {
        }
        // Reached by an unknown word, by a caught exception from a missing argument, a bad number
        // or an unmatched stat, or by a run value other than on or off.
        Console.WriteLine(Usage);
    }

    static string Name(GameObject g) => g == null ? "-" : g.name;

    // What the screen would show, read from the game's objects.
    static void State()
    {
        var player = PlayerController.Instance;
        // Without a player only the menu is printed: money, each stat's level as the count of its
        // active pips, its next cost or max, and the skin buttons shown.
        if (player == null)
        {
            Console.WriteLine("money " + MenuManager.Instance.Money + (MenuManager.Instance.NoMoneyWindow.activeSelf ? ", no-money window open" : ""));
            foreach (var s in UnityEngine.Object.FindObjectsOfType<Stat>())
                Console.WriteLine($"{s.gameObject.name}: level {Enumerable.Range(0, s.groupActive.childCount).Count(i => s.groupActive.GetChild(i).gameObject.activeSelf)}, "
                    + (s.maxText.gameObject.activeSelf ? "max" : "next costs " + s.txtCost.text) + (s.btnUp.interactable ? "" : ", button off"));
            Console.WriteLine("skin buttons shown: " + string.Join(" ", Engine.Live<ShowButton>(true).Where(b => b.gameObject.activeSelf).Select(b => b.Scin)));
            return;
        }
        var anim = player.CurentScin.GetComponent<Animator>();
        Console.WriteLine($"player {player.transform.position} {player.CurentScin.name} endurance {player.Endurance:F1}/{player.MaxEndurance:F1}{(player.isKnockout ? " knocked out" : "")}"
            + $" clip {anim.state ?? "-"} speed {anim.GetFloat("speed"):F2} holds {Name(player.takeObject.hand.ObjectInHand())}"
            + $" attack {player.LightAtackForce:F1}/{player.HeavyAtackForce:F1} throw {player.takeObject.Force:F1}");
        foreach (var e in UnityEngine.Object.FindObjectsOfType<EnemyController>())
            Console.WriteLine($"{e.gameObject.name} {e.transform.position} {e.CurentScin.name} endurance {e.Endurance:F1}{(e.isKnockout ? " knocked out" : "")} target {Name(e.TargetEnemy)}"
                + $" holds {Name(e.CurentScin.GetComponentInChildren<Hand>().ObjectInHand())}");
        // The Trash on each character's ragdoll body has a MainObject, so only free-standing items
        // are listed.
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Trash>().Where(t => t.MainObject == null))
            Console.WriteLine($"{t.gameObject.name} {t.transform.position} {t.weight}{(t.isUse ? " in use" : "")}");
        var ui = UIController.Instance;
        // countdown is printed while ui.start is false, which is also when EnemyController.Update
        // does nothing.
        Console.WriteLine($"HUD: take {(ui.TakeButton.interactable ? "on" : "off")}, throw {(ui.ThrowButton.gameObject.activeSelf ? "shown" : "hidden")},"
            + $" icon {ui.Icon.sprite?.name}{(ui.WinWindow.activeSelf ? ", win window open" : "")}{(ui.start ? "" : ", countdown")}");
    }
}
