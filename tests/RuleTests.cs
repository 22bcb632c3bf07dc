/*
 * Exercises game rules directly: cave section linking, limited action stock, forward movement
 * through the known cave and weighted discovery picks, the last two on a cave started by Play.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RuleTests : EngineTest
{
    [Fact]
    public void SectionsLinkOnceUnlinkFromTheHeadAndTakeOneDiscovery()
    {
        var first = new CaveController.Section(0, 5, 3);
        var second = new CaveController.Section(-10, 4, 3);
        var third = new CaveController.Section(-20, 4, 3);
        Assert.False(second.LinkTo(null));
        Assert.True(second.LinkTo(first));
        // A section accepts one next and one previous link, so first, already followed by second,
        // refuses third, and second refuses another predecessor.
        Assert.False(third.LinkTo(first));
        Assert.False(second.LinkTo(third));
        Assert.True(third.LinkTo(second));
        Assert.Same(second, first.Next);

        // Only the head, a section with no previous link, can unlink; doing so clears the next
        // section's Previous and makes it the new head.
        Assert.False(second.Unlink());
        Assert.False(third.Unlink());
        Assert.True(first.Unlink());
        Assert.Null(second.Previous);
        Assert.True(second.Unlink());

        // The first call only marks the section as due a discovery; the second places it, and a
        // third is refused.
        Assert.True(third.PlaceDiscovery());
        Assert.Equal((true, false), (third.MustReceiveDiscovery, third.HasDiscovery));
        Assert.True(third.PlaceDiscovery());
        Assert.True(third.HasDiscovery);
        Assert.False(third.PlaceDiscovery());
    }

    [Fact]
    public void KnownActionStockCountsDownAndUnlimitedStaysUnlimited()
    {
        PlayerActionData rope = Game.RopeActions.First();
        var limited = new PlayerController.KnownAction(rope, 2);
        Assert.False(limited.SetStock(0));
        Assert.True(limited.Use() && limited.Use());
        Assert.False(limited.Use());
        Assert.False(limited.IsAvailable);
        Assert.True(limited.SetStock(1));
        Assert.True(limited.IsAvailable);

        var unlimited = new PlayerController.KnownAction(rope);
        Assert.True(unlimited.Use());
        Assert.False(unlimited.SetStock(3));
        Assert.Equal(-1, unlimited.RemainingStock);
    }

    [Fact]
    public void MoveForwardCrossesSectionsAndStopsAtTheEndOfTheKnownCave()
    {
        Play();
        LineRenderer floor = EngineHost.FindAll<LineRenderer>().First(l => l.name == "Floor");
        // The expected length runs from the origin to point 1 and then along the remaining floor
        // points, so point 0 is left out.
        float known = floor.GetPosition(1).magnitude;
        for (int point = 1; point < floor.positionCount - 1; point++)
        {
            known += Vector3.Distance(floor.GetPosition(point), floor.GetPosition(point + 1));
        }
        Vector3 end = floor.GetPosition(floor.positionCount - 1);
        Assert.True(CaveController.Instance.MoveForward(1000, out Vector3 motion));
        Assert.Equal(known, CaveController.Instance.TraveledDistance, 3);
        // Asking for 1000 stops at the known end, and the returned motion is the last floor point
        // negated.
        Assert.Equal(0, Vector3.Distance(end, motion * -1), 3);
    }

    [Fact]
    public void FindsArePickedByTheirChances()
    {
        Play();
        var prefabs = (DiscoveryController[])typeof(CaveController).GetField("m_DiscoveryPrefabs", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(CaveController.Instance);
        EngineHost.Set(prefabs[0], "m_ChanceToSpawn", 0f);
        EngineHost.Set(prefabs[1], "m_ChanceToSpawn", 1f);
        Key("W");
        // Split yields more than four parts once the marker appears at least four times; game over
        // also ends the loop.
        RunUntil(() => Log.ToString().Split("Spwaning").Length > 4 || Player.IsGameOver);
        Assert.DoesNotContain("Discovery Crystal", Log.ToString());
        Assert.Contains("Discovery Fossil", Log.ToString());
    }
}
