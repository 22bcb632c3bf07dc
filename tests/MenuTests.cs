/*
 * Drives the splash, menu and exit scenes through clicks, dropdown selections and elapsed time,
 * then checks the shown texts and the manager's state. EngineHost.Click and Select return null on
 * success and a message such as "Play is disabled" when the control can't be used, and the tests
 * assert on that message directly.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class MenuTests : EngineTest
{
    [Fact]
    public void SplashGoesToMenuAfterItsDelay()
    {
        EngineHost.LoadScene("Splash");
        // The scene is still Splash after 0.9 seconds and is Menu after 1.1, so the delay lies
        // between the two.
        EngineHost.RunSeconds(0.9f);
        Assert.Equal("Splash", EngineHost.SceneName);
        EngineHost.RunSeconds(0.2f);
        Assert.Equal("Menu", EngineHost.SceneName);
    }

    [Fact]
    public void ChoosingAClassShowsItsStatsAndPlayOnlyForAnUnlockedOne()
    {
        EngineHost.LoadScene("Menu");
        Assert.Null(EngineHost.Select("Explorers", 2));
        // Selecting a locked class still shows its stats, here 8 stages of 25 stamina making 200,
        // but Play stays disabled and Explorer remains the current class.
        Assert.Equal(("200", "8", "25"), (Text("Stamina"), Text("Stages"), Text("StaminaPerStage")));
        Assert.Equal("Play is disabled", EngineHost.Click("Play"));
        Assert.Equal("Explorer", Game.CurrentPlayerClassData.ClassName);
        Assert.Null(EngineHost.Select("Explorers", 0));
        Assert.Null(EngineHost.Click("Play"));
    }

    [Fact]
    public void UnlockingSpendsPointsAndEmptiesTheLockedList()
    {
        Game.IncrementDiscoveryPoints(1300);
        EngineHost.LoadScene("Menu");
        Assert.Equal("Unlock this Spelunker for 300", EngineHost.FindAll<UnityEngine.UI.Button>().First(b => b.name == "Unlock").GetComponentInChildren<TMP_Text>().text);
        Assert.Null(EngineHost.Select("Explorers", 1));
        Click("Unlock");
        // Unlocking the Climber costs the 300 shown on the button, and 1300 - 300 leaves 1000,
        // displayed with an apostrophe separator; the unlocked class becomes current.
        Assert.Equal("1'000", Text("Points"));
        Assert.Equal(("Climber", "120"), (Game.CurrentPlayerClassData.ClassName, Text("Stamina")));
        // The main list keeps every class and marks the locked ones, while the locked list holds
        // only the classes still locked.
        Assert.Equal(new[] { "Explorer", "Climber", "Veteran [Locked]" }, Options("Explorers"));
        Assert.Equal(new[] { "Veteran" }, Options("LockedExplorers"));
        Click("Unlock");
        Assert.Empty(Options("LockedExplorers"));
        // Once nothing is left to unlock, the locked stats show slashes and Unlock is disabled.
        Assert.Equal(("/", "/", "/"), (Text("LockedStamina"), Text("LockedStages"), Text("LockedStaminaPerStage")));
        Assert.Equal("Unlock is disabled", EngineHost.Click("Unlock"));
        Assert.Null(EngineHost.Select("Explorers", 2));
        Assert.Equal("Veteran", Game.CurrentPlayerClassData.ClassName);
    }

    [Fact]
    public void UpgradingCostsTenTimesTheNextTierUpToTheLast()
    {
        Game.IncrementDiscoveryPoints(1099);
        EngineHost.LoadScene("Menu");
        Click("Upgrade for 150");
        // Points trace: 1099 - 150 = 949 for rope level 2, then 949 - 400 = 549 for level 3, the
        // last, after which the rope button is disabled.
        Assert.Equal(("2", "949"), (Text("RopeLevel"), Text("Points")));
        Click("UpgradeRope");
        Assert.Equal(("3", "549"), (Text("RopeLevel"), Text("Points")));
        Assert.Equal("Maximum Level is disabled", EngineHost.Click("Maximum Level"));
        Click("UpgradeFood");
        // Food level 2 costs 150, leaving 399, and the next food upgrade is refused at that
        // balance.
        Assert.Equal(("2", "399"), (Text("FoodLevel"), Text("Points")));
        Assert.Equal("UpgradeFood is disabled", EngineHost.Click("UpgradeFood"));
    }

    [Fact]
    public void BuyingStockCostsTheCurrentTier()
    {
        Game.IncrementDiscoveryPoints(20);
        Game.IncrementFoodLevel();
        EngineHost.LoadScene("Menu");
        Click("BuyRope");
        Click("BuyFood");
        // The two purchases together use all 20 points and raise each stock from 1 to 2.
        Assert.Equal((2, 2, "0"), (Game.CurrentRopeStock, Game.CurrentFoodStock, Text("Points")));
        Assert.Equal(("2", "2"), (Text("RopeStock"), Text("FoodStock")));
        Assert.Equal("Buy for 5 is disabled", EngineHost.Click("Buy for 5"));
    }

    [Fact]
    public void PlayOpensTheCaveWithTheChosenClass()
    {
        Game.PlayerClasses.ElementAt(1).Unlock();
        EngineHost.LoadScene("Menu");
        EngineHost.Select("Explorers", 1);
        Click("Play");
        Assert.Equal("Cave", EngineHost.SceneName);
        Assert.Equal("Climber", Player.CurrentClassData.ClassName);
        EngineHost.RunFrame();
        // One frame after the Cave loads, four stage widgets and five action buttons exist, in
        // this order.
        Assert.Equal(4, EngineHost.FindAll<StageUI>().Count());
        Assert.Equal(new[] { "Walk", "Stop", "Rope", "Eat", "Rest" }, EngineHost.FindAll<ActionButtonUI>().Select(b => b.Text));
    }

    [Fact]
    public void QuitOpensExitAndTheProgramQuitsAfterItsDelay()
    {
        EngineHost.LoadScene("Menu");
        Click("Quit");
        Assert.Equal("Exit", EngineHost.SceneName);
        EngineHost.RunSeconds(0.9f);
        Assert.False(EngineHost.HasQuit);
        EngineHost.RunSeconds(0.2f);
        Assert.True(EngineHost.HasQuit);
    }

    private static string[] Options(string dropdown) =>
        EngineHost.FindAll<TMP_Dropdown>().First(d => d.name == dropdown).options.Select(o => o.text).ToArray();
}
