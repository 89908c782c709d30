/*
 * Checks the menu's upgrade shop, skin buttons and the way saved upgrade levels reach the next
 * round. Round.Menu resets the engine and opens the menu, then runs each command in turn; "pref"
 * commands write PlayerPrefs values first. Stat finds the shop row for a stat index, and Pips
 * counts the active children under its groupActive, one per bought level.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    static Stat Stat(int index) => Object.FindObjectsOfType<Stat>().First(s => s.statIndex == index);
    static int Pips(Stat s) => Enumerable.Range(0, s.groupActive.childCount).Count(i => s.groupActive.GetChild(i).gameObject.activeSelf);

    [Fact]
    public void UpgradeSavesTheLevelTakesThePriceAndDrawsIt()
    {
        // The tested prices are 100 from level 0 (250 becomes 150), 200 from level 1 and 400 from
        // level 3.
        Round.Menu("pref Money 250", "upgrade 1");

        Assert.Equal(1, PlayerPrefs.GetInt("Stat_1"));
        Assert.Equal(150, MenuManager.Instance.Money);
        Assert.Equal(1, Pips(Stat(1)));
        Assert.Equal("200", Stat(1).txtCost.text);
    }

    [Fact]
    public void WithoutMoneyTheWindowOpensAndTheLevelStays()
    {
        // At level 1 the price is 200, which is more than the 150 held, so the purchase fails and
        // nothing is saved or spent.
        Round.Menu("pref Money 150", "pref Stat_0 1", "menu", "upgrade 0");

        Assert.True(MenuManager.Instance.NoMoneyWindow.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("Stat_0"));
        Assert.Equal(150, MenuManager.Instance.Money);
    }

    [Fact]
    public void TheTopLevelShowsMaxAndTurnsTheButtonOff()
    {
        // One purchase takes the stat from level 3 to 4 for 400. The second upgrade changes
        // nothing because level 4 is the top.
        Round.Menu("pref Money 1000", "pref Stat_2 3", "menu", "upgrade 2", "upgrade 2");

        Assert.Equal(4, PlayerPrefs.GetInt("Stat_2"));
        Assert.Equal(600, MenuManager.Instance.Money);
        Assert.False(Stat(2).btnUp.interactable);
        Assert.True(Stat(2).maxText.gameObject.activeSelf);
    }

    [Fact]
    public void ABoughtSkinHidesItsButton()
    {
        Round.Menu("pref Scin_2 1", "wait 0.1");

        var shown = Engine.Live<ShowButton>(true).Where(b => b.gameObject.activeSelf).Select(b => b.Scin);
        // Buying skin 2 hides only its own button, leaving buttons 1, 3 and 4 active.
        Assert.Equal(new[] { 1, 3, 4 }, shown);
    }

    [Fact]
    public void TheNextRoundAppliesTheLevels()
    {
        var player = Round.Play("pref Stat_0 2", "pref Stat_1 1", "pref Stat_2 1", "pref Stat_3 2");

        Assert.Equal(7, player.LightAtackForce, 3);
        Assert.Equal(14, player.HeavyAtackForce, 3);
        Assert.Equal(24, player.takeObject.Force, 3);
        Assert.Equal(120, player.MaxEndurance, 3);

        // Recovery: the base rate plus the increment per level, 5 + 1 * 2 a second.
        Round.Alone();
        // Enemies are deactivated first, so no hit interferes with the one second of recovery
        // measured.
        player.Endurance = 50;
        Engine.Run(1);
        Assert.Equal(57, player.Endurance, 0);
    }
}
