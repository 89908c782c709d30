/*
 * Exercises combat, thrown objects, knockouts, spawning and the round's end in a live round. Each
 * test starts with Round.Play, which resets the engine, seeds the random generator with 1, opens
 * the menu, presses play and waits 3.1 seconds. It then sends text commands through
 * Program.Command and advances time with Engine.Run or Engine.Step before checking the player,
 * enemies, Trash objects and UI. Round.Alone and Round.Facing deactivate enemies so only the
 * intended one can act. The assembly disables parallel tests, which keeps shared singletons such
 * as PlayerController.Instance from being used by two tests at once.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FightTests
{
    [Fact]
    public void LeftAloneThePlayerLosesEnduranceToTheEnemies()
    {
        var player = Round.Play();
        float least = player.Endurance;
        for (int i = 0; i < 300; i++)
        {
            Engine.Step();
            // Keeps the lowest endurance seen, so recovery later in the 300 steps cannot hide the
            // loss checked below. For example, a running value of 80 and a current value of 75
            // give 75.
            least = Mathf.Abs(Mathf.Abs(least) < player.Endurance ? least : player.Endurance);
        }

        Assert.True(least < 90);
        Assert.NotEmpty(player.AtackingEnemy);
    }

    [Fact]
    public void AnObjectThrownByAnEnemySlowsThePlayerByThatEnemysPower()
    {
        var player = Round.Play();
        var enemy = Round.Facing(player, 6);
        // Disabling the enemy's controller leaves the thrown object as the only cause of damage.
        enemy.enabled = false;

        // A wait of 0 seconds leaves the object still in the air when its velocity is set. It
        // starts 3 units ahead of the player and 0.5 up.
        var trash = Round.Drop(player.transform.position + player.transform.forward * 3 + new Vector3(0, 0.5f, 0), Trash.Weight.Heavy, 0);
        // Setting Master credits the hit to this enemy, so the damage depends on that enemy's
        // power.
        trash.Master = enemy.gameObject;
        trash.GetComponent<Rigidbody>().velocity = -player.transform.forward * 10;
        Engine.Run(0.3f);

        // EnemyThrowHeavy 10 + Power 1 * (10 / HeavyDamageBase 10 * HeavyDamageInc 2).
        Assert.InRange(player.Endurance, player.MaxEndurance - 12, player.MaxEndurance - 11);
        // Pushing the stick fully forward after the hit shows the slow-down: the animator's speed
        // stays under 0.4.
        Program.Command("stick 1 0");
        Engine.Run(0.5f);
        Assert.True(player.CurentScin.GetComponent<Animator>().GetFloat("speed") < 0.4f);
    }

    [Fact]
    public void AnObjectWithNoThrowerSlowsButCostsNothing()
    {
        var player = Round.Play();
        Round.Alone();

        // Master is never set here, so the hit slows the player without costing endurance.
        Round.Drop(player.transform.position + new Vector3(0, 3, 0), Trash.Weight.Light, 1);

        Assert.Equal(player.MaxEndurance, player.Endurance);
        Assert.Contains(player.SlowDownEfects, e => e.activeSelf);
    }

    [Fact]
    public void AtZeroThePlayerIsKnockedOutAndWakesAboveHalf()
    {
        var player = Round.Play();
        Round.Alone();
        var trash = player.MainJoint.GetComponent<Trash>();

        // Any value at or below zero should trigger the knockout on the next update.
        player.Endurance = -1;
        Engine.Run(1);
        Assert.True(player.isKnockout);
        Assert.True(trash.enabled);

        Engine.Run(10);
        Assert.False(player.isKnockout);
        Assert.False(trash.enabled);
        // A working jump shows that control has returned after waking.
        Program.Command("jump 0.2");
        Engine.Run(0.3f);
        Assert.True(player.transform.position.y > 2);
    }

    [Fact]
    public void AKnockedOutEnemyIsCarriedAndThrownByItsMainBody()
    {
        var player = Round.Play();
        var enemy = Round.Facing(player);
        enemy.Endurance = -1;
        Engine.Run(1);
        Assert.True(enemy.isKnockout);

        Program.Command("take");
        Engine.Run(0.3f);
        Assert.Equal(enemy.gameObject, player.takeObject.hand.ObjectInHand());
        Program.Command("throw");
        Engine.Run(0.25f);

        Assert.Null(enemy.transform.parent);
        var body = enemy.MainJoint.GetComponent<Rigidbody>();
        // The bound is 90% of the speed an impulse of 5 × Force gives the main body. For example,
        // Force 20 and mass 10 give 0.9 × 5 × 20 / 10 = 9.
        Assert.True(body.velocity.magnitude > 0.9f * 5 * player.takeObject.Force / body.mass);
    }

    [Fact]
    public void AHeavyLoadCancelsTheJump()
    {
        var player = Round.Play();
        Round.Alone();
        Round.Drop(player.transform.position + new Vector3(1, -0.5f, 0), Trash.Weight.Heavy);
        Program.Command("take");
        Engine.Run(0.3f);

        Program.Command("jump 0.2");
        Engine.Run(0.3f);

        // Height 1 is the standing height, so an unchanged y to 2 decimals shows that the heavy
        // load stopped the jump.
        Assert.Equal(1, player.transform.position.y, 2);
    }

    [Fact]
    public void ObjectsSpawnOverTheFloorUpToTheMostAndAThrownOneDespawns()
    {
        var player = Round.Play();
        Round.Alone();
        Engine.Run(30);
        // The round-start test shows that every Trash present at spawn has a MainObject, so this
        // filter counts only the objects the spawner added.
        var objects = Object.FindObjectsOfType<Trash>().Where(t => t.MainObject == null).ToList();
        Assert.Equal(SpawnObject.Instance.MaxObjects, objects.Count);
        Assert.All(objects, t => Assert.InRange(t.transform.position.y, 0.2f, 0.6f));

        var trash = Round.Drop(player.transform.position + new Vector3(1, -0.5f, 0), Trash.Weight.Light);
        Program.Command("take");
        Engine.Run(0.3f);
        Program.Command("throw");
        Engine.Run(2);
        // Moving the player next to the thrown object would enable the take button if the object
        // still exists.
        player.transform.position = trash.transform.position + new Vector3(1, 0.75f, 0);
        // With a DespawnTime of 10, the check runs at 2 + 7.5 = 9.5 seconds after the throw,
        // before despawn. The next one runs at 11 seconds, after despawn.
        Engine.Run(SpawnObject.Instance.DespawnTime - 2.5f);
        Assert.True(UIController.Instance.TakeButton.interactable);
        Engine.Run(1.5f);
        // Unity's overloaded == reports a destroyed object as null.
        Assert.True(trash == null);
        Assert.False(UIController.Instance.TakeButton.interactable);
    }

    [Fact]
    public void ARagdollPartThatDriftsSnapsBack()
    {
        var player = Round.Play();
        var head = player.CurentScin.GetComponentInChildren<CharacterJoint>().transform;
        var local = head.localPosition;

        head.position += new Vector3(3, 0, 0);
        Engine.Step();

        // The positions are compared as strings, so float noise below printed precision does not
        // fail the test.
        Assert.Equal(local.ToString(), head.localPosition.ToString());
    }

    [Fact]
    public void TheRoundCallsWinDieAndRevive()
    {
        var player = Round.Play();
        Program.Command("win");
        Engine.Run(0.3f);
        Assert.True(UIController.Instance.WinWindow.activeSelf);

        Program.Command("death");
        // Death removes the player from the list of live players. After revive, one step later the
        // old instance is destroyed and a single new one is registered.
        Assert.DoesNotContain(player.gameObject, SpawnPlayers.Instance.AllPlayers);
        Program.Command("revive");
        Engine.Step();
        Assert.True(player == null);
        Assert.Single(Object.FindObjectsOfType<PlayerController>());
        Assert.Contains(PlayerController.Instance.gameObject, SpawnPlayers.Instance.AllPlayers);
    }
}
