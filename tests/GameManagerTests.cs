/*
 * Checks the manager's data-driven setup and its guarded setters, each of which refuses a change
 * by returning false rather than throwing. The base class gives every test a freshly reset engine,
 * so values here start from the data defaults.
 */
using System.IO;
using System.Linq;
using Xunit;

public class GameManagerTests : EngineTest
{
    [Fact]
    public void LoadsTheClassesAndTiersFromTheData()
    {
        Assert.Equal(new[] { "Explorer", "Climber", "Veteran" }, Game.PlayerClasses.Select(p => p.Name));
        Assert.Equal(new[] { 10f, 20f, 40f }, Game.RopeActions.Select(a => a.FloatValue));
        Assert.Equal(new[] { 1, 2, 3 }, Game.EatActions.Select(a => a.IntValue));
        // The first class's action at index 2 is the same instance as the cheapest rope action.
        Assert.Same(Game.RopeActions.First(), Game.PlayerClasses.First().Data.GetAction(2));
    }

    [Fact]
    public void StartsWithTheCheapestClassAndGuardsItsCounters()
    {
        Assert.Equal(new[] { true, false, false }, Game.PlayerClasses.Select(p => p.IsUnlocked));
        Assert.Same(Game.PlayerClasses.First().Data, Game.CurrentPlayerClassData);
        Assert.Equal((1, 1, 1, 1, 0), (Game.CurrentRopeLevel, Game.CurrentRopeStock, Game.CurrentFoodLevel, Game.CurrentFoodStock, Game.AvailableDiscoveryPoints));

        // Levels start at 1 and stop at 3, one per tier, so only two increments succeed.
        Assert.True(Game.IncrementRopeLevel() && Game.IncrementRopeLevel());
        Assert.False(Game.IncrementRopeLevel());
        Assert.True(Game.IncrementFoodLevel() && Game.IncrementFoodLevel());
        Assert.False(Game.IncrementFoodLevel());
        Assert.Equal((3, 3), (Game.CurrentRopeLevel, Game.CurrentFoodLevel));

        // Negative stocks, negative point gains and spending more than the balance are all
        // refused.
        Assert.False(Game.SetRopeStock(-1) || Game.SetFoodStock(-1));
        Assert.False(Game.IncrementDiscoveryPoints(-5));
        Assert.False(Game.DecrementDiscoveryPoints(1));
        Assert.True(Game.IncrementDiscoveryPoints(5) && Game.DecrementDiscoveryPoints(5));
        Assert.Equal(0, Game.AvailableDiscoveryPoints);

        GameManager.PlayerClassInfo climber = Game.PlayerClasses.ElementAt(1);
        Assert.True(climber.Unlock());
        Assert.False(climber.Unlock());
        Assert.False(Game.SetPlayerClassData(null));
    }

    [Fact]
    public void MissingDataLeavesTheManagerInactive()
    {
        // Game is first touched only after resources point at an empty temporary directory, so the
        // manager finds no data, deactivates itself and logs the error.
        UnityEngine.EngineHost.ResourcesFolder = Directory.CreateTempSubdirectory().FullName;
        Assert.False(Game.gameObject.activeSelf);
        Assert.Contains("Missing GameManagerData", Log.ToString());
    }
}
