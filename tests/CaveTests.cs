/*
 * Drives the cave scene end to end through EngineHost. Each test starts a run with Play, presses
 * keys or clicks buttons by their labels, and advances frames or seconds. It then checks the
 * explorer's speed, stamina, rope and food stocks, points, HUD texts and end-of-run screen.
 * Expected stamina changes are recomputed from the slope angle read just before a frame, scaled by
 * the square of Coefficient, and ToleranceComparer lets tuples of floats match within 0.01.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class CaveTests : EngineTest
{
    private static CaveController Cave => CaveController.Instance;
    /// <summary>
    /// Finds the player's known action whose data has the given ActionToDo; First throws if the
    /// current class has no such action.
    /// </summary>
    private static PlayerController.KnownAction Action(PlayerController.Action action) => Player.Actions.First(a => a.Data.ActionToDo == action);
    /// <summary>
    /// Maps a sine or cosine in 0..1 onto 0.1..1, and the tests square it as the factor on the
    /// class rate; for example sin 30° = 0.5 gives (1 + 4.5) × 0.1 = 0.55, squared 0.3025.
    /// </summary>
    private static float Coefficient(float sinOrCos) => (1 + 9 * sinOrCos) * 0.1f;

    [Fact]
    public void TheCaveScrollsAndRenewsItsSectionsAsTheExplorerWalks()
    {
        Play();
        LineRenderer floor = EngineHost.FindAll<LineRenderer>().First(l => l.name == "Floor");
        Assert.Equal(11, floor.positionCount);
        Assert.Equal(11, EngineHost.FindAll<LineRenderer>().First(l => l.name == "Ceiling").positionCount);
        Key("W");
        RunUntil(() => Cave.TraveledDistance > 70);
        // The wall still holds 11 points after more than 70 units of travel, so sections are
        // replaced rather than appended.
        Assert.Equal(11, floor.positionCount);
        // The last floor point lying more than 9 from the origin shows that the far end was
        // rebuilt ahead of the explorer.
        Assert.True(Vector3.Distance(floor.GetPosition(10), Vector3.zero) > 9, "the cave ahead was not renewed");
        Assert.Contains("Spwaning a new Discovery", Log.ToString());
        Assert.NotEmpty(EngineHost.FindAll<Zentavio_BillboardController>());
    }

    [Fact]
    public void WalkAndStopByKeyAndButtonAndRefuseActionsOutsideTheirSlopes()
    {
        Play();
        Key("W");
        // W and the Walk button both give speed 2; S and the Stop button both give 0.
        Assert.Equal(2f, Player.CurrentSpeed);
        Click("Stop");
        Assert.Equal(0f, Player.CurrentSpeed);
        Click("Walk");
        Assert.Equal(2f, Player.CurrentSpeed);
        Key("S");
        Assert.Equal(0f, Player.CurrentSpeed);
        // At the starting slope the rope is refused: it is not in use, its stock stays at 1, and
        // clicking the Rope button returns the refusal message.
        Key("R");
        Assert.False(Player.IsUsingRope);
        Assert.Equal(1, Action(PlayerController.Action.UseRope).RemainingStock);
        Assert.Equal("Rope is disabled", EngineHost.Click("Rope"));
    }

    [Fact]
    public void AfterAClassChangeEachButtonRunsOnlyTheNewClassAction()
    {
        Play();
        Key("W");
        // The class is swapped mid-run, so the Eat button must start eating under the Veteran
        // class and spend that action's single stock.
        Player.CurrentClassData = Resources.Load<PlayerClassData>("Veteran");
        Click("Eat");
        Assert.Equal((true, 0), (Player.IsEating, Action(PlayerController.Action.Eat).RemainingStock));
    }

    [Fact]
    public void AClassWithoutRopeStillWalks()
    {
        PlayerClassData explorer = Resources.Load<PlayerClassData>("Explorer");
        // Drops UseRope from the Explorer asset's action array by reflection before the run
        // starts, so the run is played without a rope action.
        EngineHost.Set(explorer, "m_Actions", explorer.Actions.Where(a => a.ActionToDo != PlayerController.Action.UseRope).ToArray());
        Play();
        Key("W");
        EngineHost.RunSeconds(1);
        Assert.True(Cave.TraveledDistance > 1);
    }

    [Fact]
    public void StaminaDrainsFasterOnSteepSlopesAndShowsInTheStageBars()
    {
        Play();
        Key("W");
        float decrement = Player.CurrentClassData.StaminaDecrementOnMove;
        float steepest = 0;
        // Only frames that stay in the same stamina stage are checked, because crossing a stage
        // boundary resets the stage ratio.
        for (int frame = 0; frame < 1500; frame++)
        {
            float ratio = Player.RemainingStageStaminaRatio;
            int stages = Player.RemainingStaminaStages;
            float angle = Cave.CurrentSlopeAngle;
            EngineHost.RunFrame();
            if (stages == Player.RemainingStaminaStages)
            {
                float coefficient = Coefficient(Mathf.Sin(angle * Mathf.Deg2Rad));
                // Drain per frame is c² × decrement × deltaTime, with c taken from the sine of the
                // angle before the frame; at 30° that is 0.3025 × decrement × deltaTime.
                Assert.Equal(ratio - coefficient * coefficient * decrement * Time.deltaTime, Player.RemainingStageStaminaRatio, 5);
                steepest = Mathf.Max(steepest, angle);
            }
        }
        // A steepest checked angle above 30° shows that steep slopes were really covered by the
        // 1500 frames.
        Assert.True(steepest > 30);
        Assert.True(Player.RemainingStamina < 80);
        // Each remaining stamina point is drawn as one '#' in the screen lines of the cloned Stage
        // bars.
        string bars = string.Concat(EngineHost.Screen().Split('\n').Where(l => l.StartsWith("Stage(Clone)")));
        Assert.Equal(Player.RemainingStamina, bars.Count(c => c == '#'));
    }

    [Fact]
    public void StoppedStaminaRefillsAtTheClassIdleRateUpToAFullStage()
    {
        Play();
        Key("W");
        RunUntil(() => Player.RemainingStageStaminaRatio < 0.5f);
        Key("S");
        int stages = Player.RemainingStaminaStages;
        // Refill uses the cosine of the slope and the class's idle rate, so flatter ground refills
        // faster.
        float coefficient = Coefficient(Mathf.Cos(Cave.CurrentSlopeAngle * Mathf.Deg2Rad));
        EngineHost.RunFrame();
        float ratio = Player.RemainingStageStaminaRatio;
        EngineHost.RunFrame();
        // The first frame after stopping is skipped, and the refill is measured over the second
        // frame alone.
        Assert.Equal(ratio + coefficient * coefficient * Player.CurrentClassData.StaminaIncrementOnIdle * Time.deltaTime, Player.RemainingStageStaminaRatio, 5);
        RunUntil(() => Player.RemainingStageStaminaRatio == 1, 10);
        EngineHost.RunSeconds(1);
        // After a further second at a full stage, the stage count is unchanged, so refilling stops
        // at a full stage and adds no stages.
        Assert.Equal((stages, 1f), (Player.RemainingStaminaStages, Player.RemainingStageStaminaRatio));
    }

    [Fact]
    public void RopeSpendsAStockLowersTheDrainAndEndsAfterItsLength()
    {
        Play();
        Key("W");
        // The rope is tried only once the slope passes 32°; at the starting slope it is refused.
        RunUntil(() => Cave.CurrentSlopeAngle > 32);
        float start = Player.TraveledDistance;
        Key("R");
        Assert.True(Player.IsUsingRope);
        Assert.Equal(0, Action(PlayerController.Action.UseRope).RemainingStock);
        Assert.Equal("Rope is disabled", EngineHost.Click("Rope"));
        EngineHost.RunSeconds(1);
        Assert.Equal($"On rope ({Player.RemainingRopeLength:0} m)", Text("RopeState"));

        float ratio = Player.RemainingStageStaminaRatio;
        EngineHost.RunFrame();
        // While roped, the drain is computed as if the slope were 30°, whatever the actual angle.
        float coefficient = Coefficient(Mathf.Sin(30 * Mathf.Deg2Rad));
        Assert.Equal(ratio - coefficient * coefficient * Player.CurrentClassData.StaminaDecrementOnMove * Time.deltaTime, Player.RemainingStageStaminaRatio, 5);

        RunUntil(() => !Player.IsUsingRope, 10);
        // The rope ends after its length of about 10 m of travel, and its state text is removed.
        Assert.InRange(Player.TraveledDistance - start, 10, 10.1f);
        Assert.DoesNotContain(EngineHost.FindAll<TMP_Text>(), t => t.name == "RopeState");
    }

    [Fact]
    public void EatingSpendsFoodAndRefillsAStageInTwoSegmentsOverThreeSeconds()
    {
        Play();
        Key("W");
        // Waits until a stage has been lost so eating has a stage to fill, and until the slope is
        // at most 45°.
        RunUntil(() => Player.RemainingStaminaStages < 4 && Cave.CurrentSlopeAngle <= 45);
        int stages = Player.RemainingStaminaStages;
        float ratio = Player.RemainingStageStaminaRatio;
        Key("E");
        float start = Time.time;
        Assert.Equal((true, 0f, 0), (Player.IsEating, Player.CurrentSpeed, Action(PlayerController.Action.Eat).RemainingStock));
        Assert.Equal("Eating", Text("EatState"));

        // Segment 0 tops up the current stage, segment 1 fills the next one, each at one speed.
        float part = 3 / (2 - ratio);
        // Midpoint of segment 0, where the ratio is halfway between the starting ratio and 1; with
        // ratio 0.5 that is at 0.5 s, with ratio 0.75.
        RunUntil(() => Time.time >= start + (3 - part) / 2);
        Assert.Equal((stages, (ratio + 1) / 2), (Player.RemainingStaminaStages, Player.RemainingStageStaminaRatio), new ToleranceComparer());
        // Midpoint of segment 1, where the next stage is half full; with ratio 0.5 that is at 2 s.
        RunUntil(() => Time.time >= start + 3 - part / 2);
        Assert.Equal((stages + 1, 0.5f), (Player.RemainingStaminaStages, Player.RemainingStageStaminaRatio), new ToleranceComparer());
        RunUntil(() => !Player.IsEating, 2);
        Assert.Equal((stages + 1, 1f), (Player.RemainingStaminaStages, Player.RemainingStageStaminaRatio));
        Assert.DoesNotContain(EngineHost.FindAll<TMP_Text>(), t => t.name == "EatState");
    }

    [Fact]
    public void AFindIsCollectedForItsPointsTimesTheDepth()
    {
        Play();
        Key("W");
        RunUntil(() => Player.DiscoveryPoints > 0);
        // A find is worth 10 or 25 points times height^0.75, floored; for example a height of 16
        // gives a factor of 8, so 80 or 200 points.
        float depth = Mathf.Pow(Player.TraveledHeight, 0.75f);
        Assert.Contains(Player.DiscoveryPoints, new[] { Mathf.FloorToInt(10 * depth), Mathf.FloorToInt(25 * depth) });
        EngineHost.RunFrame();
        // One frame later no discovery remains within 2 units of the origin, so the collected find
        // was removed.
        Assert.DoesNotContain(EngineHost.FindAll<DiscoveryController>(), d => Vector3.Distance(d.transform.position, Vector3.zero) <= 2);
    }

    [Fact]
    public void HudCountersCountUpAndTheSlopeTakesItsColour()
    {
        Play();
        EngineHost.RunSeconds(0.1f);
        // After 0.1 s the distance counter lies strictly between 0 and its final 123, so it counts
        // up rather than jumping.
        Assert.InRange(int.Parse(Text("Distance")), 1, 122);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(("123", "45", "0"), (Text("Distance"), Text("Height"), Text("Discoveries")));
        Key("W");
        RunUntil(() => Cave.CurrentSlopeAngle > 10);
        EngineHost.RunFrame();
        float angle = Cave.CurrentSlopeAngle;
        Assert.Equal(angle.ToString("#0.0"), Text("Slope"));
        Color colour = EngineHost.FindAll<TMP_Text>().First(t => t.name == "Slope").faceColor;
        // Red stays 1 and green falls with the angle, 1 - angle / 90; an 18° slope gives green
        // 0.8.
        Assert.Equal((1f, 1 - angle / 90), (colour.r, colour.g), new ToleranceComparer());
    }

    [Fact]
    public void RestingBanksThePointsKeepsTheStocksAndReturnsToTheMenu()
    {
        Play();
        Key("W");
        RunUntil(() => !Player.IsStaminaFull);
        Key("E");
        RunUntil(() => !Player.IsEating, 4);
        Key("W");
        RunUntil(() => Player.DiscoveryPoints > 0);
        int points = Player.DiscoveryPoints;
        Key("Q");
        Assert.Equal(("Run Over", "For Rest"), (Text("Title"), Text("Reason")));
        // Resting banks the points and keeps the unused rope, while food is 0 because it was eaten
        // earlier in the run.
        Assert.Equal((points, 1, 0), (Game.AvailableDiscoveryPoints, Game.CurrentRopeStock, Game.CurrentFoodStock));
        Click("Return to menu");
        Assert.Equal("Menu", EngineHost.SceneName);
        Assert.Equal(points.ToString(), Text("Points"));
    }

    [Fact]
    public void RunningOutOfStaminaLosesThePoints()
    {
        Play();
        Key("W");
        RunUntil(() => Player.IsGameOver);
        Assert.Equal(("Game Over", "Out of Stamina"), (Text("Title"), Text("Reason")));
        Assert.True(Player.DiscoveryPoints > 0);
        // Running out of stamina banks no points, and both stocks stay at 1 because neither was
        // used.
        Assert.Equal((0, 1, 1), (Game.AvailableDiscoveryPoints, Game.CurrentRopeStock, Game.CurrentFoodStock));
    }

    [Fact]
    public void LookLogsAndDoesNothingElse()
    {
        Play();
        Key("L");
        Assert.Contains("ACTION : do nothing", Log.ToString());
        Assert.Equal((0f, false, false, false), (Player.CurrentSpeed, Player.IsEating, Player.IsUsingRope, Player.IsGameOver));
    }

    /// <summary>
    /// Each float matches within an absolute 0.01, and the int of an (int, float) tuple must match
    /// exactly; every hash is 0, so Equals alone decides.
    /// </summary>
    private class ToleranceComparer : System.Collections.Generic.IEqualityComparer<(int, float)>, System.Collections.Generic.IEqualityComparer<(float, float)>
    {
        public bool Equals((int, float) a, (int, float) b) => a.Item1 == b.Item1 && Mathf.Abs(a.Item2 - b.Item2) < 0.01f;
        public bool Equals((float, float) a, (float, float) b) => Mathf.Abs(a.Item1 - b.Item1) < 0.01f && Mathf.Abs(a.Item2 - b.Item2) < 0.01f;
        public int GetHashCode((int, float) value) => 0;
        public int GetHashCode((float, float) value) => 0;
    }
}
