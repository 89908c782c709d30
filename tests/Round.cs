using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the example does: a fresh device, the menu, then a round.</summary>
public static class Round
{
    public static void Menu(params string[] commands)
    {
        Engine.Reset();
        UnityEngine.Random.InitState(1);
        Scenes.Menu();
        foreach (var c in commands)
            Program.Command(c);
    }

    public static PlayerController Play(params string[] prefs)
    {
        Menu(prefs);
        Program.Command("play");
        Engine.Run(3.1f);
        return PlayerController.Instance;
    }

    public static EnemyController[] Enemies => Object.FindObjectsOfType<EnemyController>();

    /// <summary>Keeps one enemy, in front of the player, and sends the others away.</summary>
    public static EnemyController Facing(PlayerController player, float distance = 1.5f)
    {
        var enemies = Enemies;
        foreach (var e in enemies.Skip(1))
            e.gameObject.SetActive(false);
        enemies[0].transform.position = player.transform.position + player.transform.forward * distance;
        Engine.Step();
        return enemies[0];
    }

    public static void Alone()
    {
        foreach (var e in Enemies)
            e.gameObject.SetActive(false);
    }

    /// <summary>An object of the given weight from the game's own spawner, put down at a point.</summary>
    public static Trash Drop(Vector3 at, Trash.Weight weight, float seconds = 0.5f)
    {
        var spawner = SpawnObject.Instance;
        var all = spawner.SpawnObjects;
        spawner.SpawnObjects = all.Where(o => o.GetComponent<Trash>().weight == weight).ToArray();
        spawner.Spawn(at);
        spawner.SpawnObjects = all;
        var trash = Object.FindObjectsOfType<Trash>().Last();
        Engine.Run(seconds);
        return trash;
    }
}
