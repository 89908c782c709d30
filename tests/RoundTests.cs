/*
 * Covers the start of a round and the player's basic actions: placement on spawn points, skin
 * choice, the countdown, walking, running, jumping, punching, taking and throwing. Tests build
 * rounds through the Round helpers, drive input with Program.Command and advance time with
 * Engine.Run or Engine.Step before checking positions, endurance and UI state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests
{
    [Fact]
    public void TheRoundStartsOnTheSpawnPointsAfterTheCountdown()
    {
        // The wait of 2 seconds stops before the countdown ends. The extra 1.1 seconds below bring
        // the total to 3.1, when UIController.start must be set.
        Round.Menu("pref CurentScin 2", "play", "wait 2");

        var player = PlayerController.Instance;
        var points = Enumerable.Range(0, 4).Select(i => SpawnPlayers.Instance.transform.GetChild(i).position.ToString());
        // Both sides are sorted strings, so each of the four spawn points must hold exactly one
        // player in any order.
        Assert.Equal(points.OrderBy(p => p), SpawnPlayers.Instance.AllPlayers.Select(p => p.transform.position.ToString()).OrderBy(p => p));
        var skins = Round.Enemies.Select(e => e.CurentScin.name).ToList();
        // The three enemies get three different skins, none of them the player's chosen Skin2.
        Assert.Equal(3, skins.Distinct().Count());
        Assert.DoesNotContain("Skin2", skins);
        Assert.Equal("Skin2", player.CurentScin.name);
        Assert.Equal("icon2", UIController.Instance.Icon.sprite.name);
        // Right after spawning, the spawner has placed no free objects yet.
        Assert.DoesNotContain(Object.FindObjectsOfType<Trash>(), t => t.MainObject == null);

        Engine.Run(1.1f);
        Assert.True(UIController.Instance.start);
    }

    [Fact]
    public void ThePlayerWalksWhereTheStickPointsAndRunsFasterAtACost()
    {
        var player = Round.Play();
        Round.Alone();
        var start = player.transform.position;

        Program.Command("stick 1 0");
        Engine.Run(1);
        var walked = player.transform.position.x - start.x;
        Program.Command("run on");
        Engine.Run(1);
        // Subtracting the walked distance leaves only the second, running second, which must cover
        // 15 to 20 units compared with 5 to 10 for walking.
        var ran = player.transform.position.x - start.x - walked;

        Assert.InRange(walked, 5, 10);
        Assert.InRange(ran, 15, 20);
        Assert.True(player.Endurance < player.MaxEndurance);
    }

    [Fact]
    public void TheJumpGoesUpCostsAndCanBeRepeatedAfterLanding()
    {
        var player = Round.Play();
        Round.Alone();

        // Two passes show that a second jump works once the 3 seconds have let the player land
        // back at height 1.
        for (int i = 0; i < 2; i++)
        {
            Program.Command("jump 0.2");
            Engine.Run(0.3f);
            Assert.True(player.transform.position.y > 3);
            Assert.True(player.Endurance < player.MaxEndurance);
            Engine.Run(3);
            Assert.Equal(1, player.transform.position.y, 2);
        }
    }

    [Fact]
    public void APunchPushesTheEnemyAndTakesItsEndurance()
    {
        var player = Round.Play();
        var enemy = Round.Facing(player);
        var before = Vector3.Distance(player.transform.position, enemy.transform.position);

        Program.Command("heavy");
        Engine.Run(0.3f);

        // The punch must both reduce the enemy's endurance and push it more than 1 unit farther
        // away.
        Assert.True(enemy.Endurance < 92);
        Assert.True(Vector3.Distance(player.transform.position, enemy.transform.position) > before + 1);
    }

    [Fact]
    public void APunchPassesOverAnEnemyDestroyedInReach()
    {
        var player = Round.Play();
        // This enemy is taken before Facing deactivates the others. It is then brought back 1 unit
        // ahead, closer than the target, and registered for one step. Destroying it and stepping
        // again lets Unity finish the destroy before the punch, which must still reach the
        // remaining enemy.
        var gone = Round.Enemies[1];
        var enemy = Round.Facing(player);
        gone.gameObject.SetActive(true);
        gone.transform.position = player.transform.position + player.transform.forward;
        Engine.Step();
        Object.Destroy(gone.gameObject);
        Engine.Step();

        Program.Command("heavy");
        Engine.Run(0.3f);

        Assert.True(enemy.Endurance < 92);
    }

    [Fact]
    public void TakingPutsAnObjectInReachInTheSocketOfItsWeight()
    {
        var player = Round.Play();
        Round.Alone();
        // Nothing is in reach yet, so the take button starts disabled and turns on once the heavy
        // object is dropped beside the player.
        Assert.False(UIController.Instance.TakeButton.interactable);

        var trash = Round.Drop(player.transform.position + new Vector3(1, -0.5f, 0), Trash.Weight.Heavy);
        Assert.True(UIController.Instance.TakeButton.interactable);
        Program.Command("take");

        // Taking acts at once, parenting the object to the hand's socket for its weight without
        // waiting for a step.
        Assert.Equal(player.takeObject.hand.HeavyPosition.transform, trash.transform.parent);
        Assert.True(trash.isUse);
    }

    [Fact]
    public void AThrownObjectLeavesAlongForceDirectionAndHitsAnEnemy()
    {
        var player = Round.Play();
        var enemy = Round.Facing(player, 2.5f);
        enemy.enabled = false;
        var trash = Round.Drop(player.transform.position + new Vector3(1, -0.5f, 0), Trash.Weight.Light);
        Program.Command("take");
        Engine.Run(0.3f);
        var endurance = player.Endurance;

        Program.Command("throw");
        Engine.Run(0.25f);

        Assert.Null(trash.transform.parent);
        // The object's z velocity must share its sign with ForceDirection's forward z. The throw
        // also costs the player endurance.
        Assert.True(trash.GetComponent<Rigidbody>().velocity.z * player.takeObject.ForceDirection.transform.forward.z > 0);
        Assert.True(player.Endurance < endurance, player.Endurance + " " + endurance);
        Engine.Run(1);
        // The disabled enemy stands 2.5 units ahead, so after a further second the thrown object
        // has hit it and lowered its endurance.
        Assert.True(enemy.Endurance < enemy.MaxEndurance);
    }
}
