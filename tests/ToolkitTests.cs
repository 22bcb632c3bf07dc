/*
 * Tests the Zentavio helpers and the components built on them without loading a scene. They cover
 * collections that report success as a bool, float math that wraps and divides by truncation, a
 * real-time timeout, clamped ranges, run-once scene and exit commands, and a billboard that turns
 * in LateUpdate.
 */
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class ToolkitTests : EngineTest
{
    [Fact]
    public void FixedCollectionDefinesEachSlotOnceAndRefusesNull()
    {
        var collection = new Zentavio.FixedCollection<string>(3);
        // Define writes a chosen slot only while it is empty and inside the capacity; DefineNext
        // fills the lowest empty slot, here 0 and then 2.
        Assert.True(collection.Define("b", 1));
        Assert.False(collection.Define("c", 1));
        Assert.False(collection.Define("c", 3));
        Assert.False(collection.DefineNext(null));
        Assert.True(collection.DefineNext("a"));
        Assert.True(collection.DefineNext("c"));
        Assert.False(collection.DefineNext("d"));
        Assert.Equal(new[] { "a", "b", "c" }, collection.Items);
        // An out-of-range index reads as null instead of throwing, and a zero-capacity collection
        // accepts nothing.
        Assert.Null(collection[-1]);
        Assert.False(new Zentavio.FixedCollection<string>(0).DefineNext("a"));
    }

    [Fact]
    public void DynamicCollectionAddsAndClearsAndRefusesNull()
    {
        var collection = new Zentavio.DynamicCollection<string>();
        Assert.True(collection.Add("a"));
        // Duplicates are accepted; only null is refused.
        Assert.True(collection.Add("a"));
        Assert.False(collection.Add(null));
        Assert.Equal(2, collection.Count);
        Assert.Null(collection[2]);
        collection.Clear();
        Assert.Empty(collection);
    }

    [Fact]
    public void MathHelpersOrderWrapAndDivide()
    {
        int low = 5, high = 2;
        Zentavio.EnsureMinMax(ref low, ref high);
        Assert.Equal((2, 5), (low, high));
        float min = 3, max = -1;
        Zentavio.EnsureMinMax(ref min, ref max);
        Assert.Equal((-1f, 3f), (min, max));

        // SClamp wraps the value into the span whatever the order of its bounds: 370 in 0..360
        // gives 10 and -10 gives 350, while equal bounds return the value unchanged.
        Assert.Equal(10f, Zentavio.SClamp(370, 360, 0));
        Assert.Equal(350f, Zentavio.SClamp(-10, 0, 360));
        Assert.Equal(7f, Zentavio.SClamp(7, 2, 2));

        // Division truncates toward zero and the remainder takes the dividend's sign: -7 / 2 gives
        // -3 remainder -1, since -3 * 2 + -1 = -7.
        Assert.True(Zentavio.DivMod(-7, 2, out float div, out float mod));
        Assert.Equal((-3f, -1f), (div, mod));
        Assert.Equal(3f, Zentavio.Div(-7, -2));
        Assert.Equal(1f, Zentavio.Mod(7, -2));
        Assert.Equal(-1f, Zentavio.Mod(-7, -2));
        // The division runs on a task with a five-second wait, so a quotient that takes too long
        // fails the test instead of stalling the run.
        var quotient = System.Threading.Tasks.Task.Run(() => Zentavio.Div(1e9f, 1));
        Assert.True(quotient.Wait(5000), "a large quotient hangs");
        Assert.Equal(1e9f, quotient.Result);
        Assert.Equal(1f, Zentavio.Mod(7, 3));
        // A zero divisor makes DivMod return false with NaN outputs, yet Mod returns 0 for it.
        Assert.False(Zentavio.DivMod(7, 0, out div, out mod));
        Assert.True(float.IsNaN(div) && float.IsNaN(mod));
        Assert.Equal(0f, Zentavio.Div(0, 3));
        Assert.Equal(0f, Zentavio.Mod(3, 0));

        float a = -2, b = -3;
        // Sign returns the sign of the product and replaces both arguments with their absolute
        // values.
        Assert.Equal(1f, Zentavio.Sign(ref a, ref b));
        Assert.Equal((2f, 3f), (a, b));
        a = 2;
        b = -3;
        Assert.Equal(-1f, Zentavio.Sign(ref a, ref b));
        Assert.Equal((2f, 3f), (a, b));
    }

    [Fact]
    public void TimeoutIsReachedAfterItsThresholdAndRestarts()
    {
        var timeout = new Zentavio.Timeout(0.2f);
        Assert.False(timeout.IsReached);
        Assert.InRange(timeout.RemainingTime, 0.001f, 0.2f);
        // Only real time passes here and no frames run, so the timeout follows a clock; Start
        // resets it, and a threshold below 0.001 is raised to 0.001.
        Thread.Sleep(250);
        Assert.True(timeout.IsReached);
        Assert.Equal(0f, timeout.RemainingTime);
        Assert.True(timeout.ExceededTime > 0);
        timeout.Start();
        Assert.False(timeout.IsReached);
        Assert.Equal(0.001f, new Zentavio.Timeout(-1).Threshold);
    }

    [Fact]
    public void RangesClampTheirBoundsAndDrawInside()
    {
        var range = new FloatRange(2, 6);
        // Each bound is clamped against the other: a minimum above 6 becomes 6, and a maximum
        // below 2 becomes 2.
        range.Minimum = 8;
        Assert.Equal(6f, range.Minimum);
        range.Minimum = 2;
        range.Maximum = 1;
        Assert.Equal(2f, range.Maximum);
        range.Maximum = 6;
        // GetLerp and GetInverseLerp clamp to the range: t = 3 gives 6, and 3 maps to (3 - 2) / 4
        // = 0.25.
        Assert.Equal(4f, range.GetLerp(0.5f));
        Assert.Equal(6f, range.GetLerp(3));
        Assert.Equal(0.25f, range.GetInverseLerp(3));
        Assert.Equal(0f, range.GetInverseLerp(-5));
        Assert.All(Enumerable.Range(0, 100), _ => Assert.InRange(range.GetRandomValue(), 2f, 6f));

        var integers = new IntegerRange(3, 1);
        Assert.Equal((3, 3), (integers.Minimum, integers.Maximum));
        integers.Minimum = 1;
        // IntegerRange(3, 1) raises the maximum to 3; once the minimum is 1, a hundred draws
        // produce 1, 2 and 3, so both bounds are inclusive.
        Assert.Equal(new[] { 1, 2, 3 }, Enumerable.Range(0, 100).Select(_ => integers.GetRandomValue()).Distinct().OrderBy(v => v));
    }

    [Fact]
    public void SceneAndExitComponentsStartOnce()
    {
        var gotoScene = new GameObject("Goto").AddComponent<Zentavio_GotoScene>();
        EngineHost.Set(gotoScene, "m_TargetSceneName", "Nowhere");
        // An unknown scene is refused and logged without marking the component started; after one
        // success, a second call is refused.
        Assert.False(gotoScene.TryToExecute());
        Assert.False(gotoScene.IsStarted);
        Assert.Contains("Can't find scene to load from Build Settings : Nowhere", Log.ToString());
        EngineHost.Set(gotoScene, "m_TargetSceneName", "Exit");
        Assert.True(gotoScene.TryToExecute());
        Assert.False(gotoScene.TryToExecute());

        var exit = new GameObject("Exit").AddComponent<Zentavio_ExitApplication>();
        Assert.True(exit.TryToExecute());
        Assert.True(EngineHost.HasQuit);
        Assert.False(exit.TryToExecute());
    }

    [Theory]
    [InlineData(Zentavio_BillboardController.Target.MainCamera, 0, 0, -10)]
    [InlineData(Zentavio_BillboardController.Target.Object, 5, 1, 2)]
    [InlineData(Zentavio_BillboardController.Target.WorldPosition, -3, 4, 6)]
    [InlineData(Zentavio_BillboardController.Target.WorldDirection, 1, 0, 1)]
    [InlineData(Zentavio_BillboardController.Target.None, 0, 0, 0)]
    public void BillboardFacesItsTargetInLateUpdate(Zentavio_BillboardController.Target target, float x, float y, float z)
    {
        var camera = new GameObject("Camera");
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        var targeted = new GameObject("Target");
        targeted.transform.position = new Vector3(x, y, z);
        var billboard = new GameObject("Billboard");
        billboard.transform.position = new Vector3(1, 1, 1);
        var controller = billboard.AddComponent<Zentavio_BillboardController>();
        EngineHost.Set(controller, "m_Target", target);
        EngineHost.Set(controller, "m_TargetedObject", targeted.transform);
        EngineHost.Set(controller, "m_WorldPositionOrDirection", new Vector3(x, y, z));

        EngineHost.RunFrame();

        Vector3 facing = billboard.transform.rotation * Vector3.forward;
        // WorldDirection faces the given vector and None keeps the default forward. The other
        // targets face from the billboard at (1, 1, 1) toward the point, which for MainCamera is
        // the camera at (0, 0, -10).
        Vector3 expected = target == Zentavio_BillboardController.Target.WorldDirection ? new Vector3(x, y, z)
            : target == Zentavio_BillboardController.Target.None ? Vector3.forward
            : new Vector3(x, y, z) - billboard.transform.position;
        Assert.True(Vector3.Distance(facing, expected.normalized) < 1e-4f, $"{facing} faces away from {expected}");
    }
}
