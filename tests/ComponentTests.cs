/*
 * Tests single gameplay components, each in a scene that the test builds itself. Inside Game.Scene
 * a test creates its objects, fills private fields through chained Set calls, and lets the scene's
 * first frame run. It then calls the component's public methods, advances time with Host, and
 * checks transforms or the values that event listeners appended to local lists. The helpers create
 * bare objects, points and events that record what they were raised with.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class ComponentTests
{
    /// <summary>
    /// Creates a new GameObject with the given name at the given world position (the origin by
    /// default) and returns the component it adds, so that Set calls can be chained on it.
    /// </summary>
    static T Make<T>(string name, Vector3 position = default) where T : Component
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.position = position;
        return gameObject.AddComponent<T>();
    }

    /// <summary>
    /// Returns a bare transform to use as a pivot, target or end point; only its world position is
    /// set.
    /// </summary>
    static Transform Point(string name, Vector3 position = default)
    {
        Transform point = new GameObject(name).transform;
        point.position = position;
        return point;
    }

    /// <summary>
    /// Each raise appends the name to raised, so the list records both which events fired and in
    /// what order.
    /// </summary>
    static UnityEvent Event(List<string> raised, string name)
    {
        UnityEvent unityEvent = new UnityEvent();
        unityEvent.AddListener(() => raised.Add(name));
        return unityEvent;
    }

    /// <summary>
    /// Records every float the event passes, in the order it passes them.
    /// </summary>
    static CustomUnityEvents.floatEvent FloatEvent(List<float> values)
    {
        CustomUnityEvents.floatEvent floatEvent = new CustomUnityEvents.floatEvent();
        floatEvent.AddListener(values.Add);
        return floatEvent;
    }

    [Fact]
    public void SlidingDoorOpensAndClosesAtItsSpeed()
    {
        SlidingDoor door = null;
        Transform pivot = null;
        Game.Scene(() =>
        {
            door = Make<SlidingDoor>("Door");
            pivot = Point("Pivot", Vector3.one);
            // SetParent keeps the world position, so the pivot starts at local (1,1,1). The
            // assertion after the scene loads shows that the door puts it back at local zero.
            pivot.SetParent(door.transform);
            door.Set("_pivot", pivot).Set("_openSpeed", 2f);
        });
        Assert.Equal(Vector3.zero, pivot.localPosition);

        door.Open(true);
        Host.Run(0.25f);
        // At speed 2 the one-unit travel takes 0.5 s. A quarter second in gives y ≈ 0.53 rather
        // than 0.5, so the motion is not linear, and another quarter second lands exactly on local
        // up.
        Assert.Equal(0.53f, pivot.localPosition.y, 2);
        Host.Run(0.25f);
        Assert.Equal(Vector3.up, pivot.localPosition);

        // Closing takes the same 0.5 s back to local zero.
        door.Open(false);
        Host.Run(0.5f);
        Assert.Equal(Vector3.zero, pivot.localPosition);
    }

    [Fact]
    public void ObjectMoverWithResetStartsFromTheStartAndReachesTheEnd()
    {
        ObjectMover mover = null;
        Transform movable = null;
        List<string> raised = new List<string>();
        Game.Scene(() =>
        {
            movable = Point("Movable", new Vector3(2, 0, 0));
            mover = Make<ObjectMover>("Mover").Set("_movable", movable).Set("_start", Point("Start"))
                .Set("_end", Point("End", new Vector3(4, 0, 0))).Set("_speed", 4f)
                .Set("_onReachEnd", Event(raised, "end")).Set("_onReachStart", Event(raised, "start"));
        });

        // Passing true first puts the movable back at the start (x = 0), even though it began at x
        // = 2.
        mover.MoveToEnd(true);
        Assert.True(movable.position.x < 0.1f);
        Host.Run(0.5f);
        // This call has no reset and comes while the mover is still travelling. The end is 4 units
        // away at 4 per second, about 1 s, and it is reached after 1.1 s in all. So this call does
        // not turn the mover around, and only the end event has fired.
        mover.MoveToStart();
        Host.Run(0.6f);
        Assert.Equal(new Vector3(4, 0, 0), movable.position);
        Assert.Equal(new[] { "end" }, raised);

        // With true the movable jumps to the end first, then takes about 1 s back to zero and
        // raises the start event once.
        mover.MoveToStart(true);
        Assert.True(movable.position.x > 3.9f);
        Host.Run(1.1f);
        Assert.Equal(Vector3.zero, movable.position);
        Assert.Equal(new[] { "end", "start" }, raised);
    }

    [Fact]
    public void UIPositionMovesTheRectInUnscaledTime()
    {
        RectTransform rect = null;
        Game.Scene(() => rect = (RectTransform)new GameObject("Panel", typeof(RectTransform)).AddComponent<UIPosition>().Set("_speed", 10f).transform);
        // A time scale of zero freezes scaled time, yet the rect still moves, so UIPosition runs
        // on unscaled time.
        Time.timeScale = 0;

        rect.GetComponent<UIPosition>().Move(true);
        Host.Run(0.05f);
        // At speed 10 the rect is two thirds of the way to x = -1 after 0.05 s and sits exactly at
        // (-1, 0) after 0.15 s in all.
        Assert.Equal(-0.67f, rect.anchoredPosition.x, 2);
        Host.Run(0.1f);
        Assert.Equal(Vector2.left, (Vector2)rect.anchoredPosition);
    }

    [Fact]
    public void PivotFollowPointsAtItsTargetAndStretchesToIt()
    {
        PivotFollow pivot = null;
        Game.Scene(() => pivot = Make<PivotFollow>("Pivot").Set("_target", Point("Target", new Vector3(4, 0, 0))).Set("_scaleMultiplier", 0.5f));

        // The target is 4 units away and the multiplier is 0.5, so the local z scale is 4 × 0.5 =
        // 2. Local forward × 2 then maps to 4 world units along the pivot's facing, and that lands
        // on the target only if the pivot faces it.
        Assert.Equal(2, pivot.transform.localScale.z, 4);
        Assert.Equal(new Vector3(4, 0, 0), pivot.transform.TransformPoint(Vector3.forward * 2));
    }

    [Fact]
    public void PlayerFollowerSnapsToThePlayer()
    {
        Game.Play();
        PlayerFollower follower = Make<PlayerFollower>("Follower");
        Host.Step();
        Game.Player.transform.position = new Vector3(3, 0, 5);

        // No frame runs between this call and the check, so the snap itself moves the follower.
        follower.SnapToPlayer();

        Assert.Equal(new Vector3(3, 0, 5), follower.transform.position);
    }

    [Fact]
    public void ObjectScalerGrowsThePivotByTheClampedValue()
    {
        ObjectScaler scaler = null;
        Transform pivot = null;
        List<float> scaled = new List<float>();
        Game.Scene(() =>
        {
            pivot = Point("Pivot");
            pivot.localScale = Vector3.one * 2;
            scaler = Make<ObjectScaler>("Scaler").Set("_pivot", pivot).Set("_onScale", FloatEvent(scaled));
        });

        // The pivot's y becomes its starting 2 plus the value, while x and z keep 2: 0.5 gives
        // 2.5, and 3 is clamped to 1 and gives 3.
        scaler.Scale(0.5f);
        Assert.Equal(new Vector3(2, 2.5f, 2), pivot.localScale);
        scaler.Scale(3);
        Assert.Equal(new Vector3(2, 3, 2), pivot.localScale);
        scaler.Scale(0);
        Host.Step(0.25f);
        scaler.AddScale(1);
        // The event reports the clamped value, so the 3 shows as 1. AddScale(1) right after a 0.25
        // s step reports 0.25, so the amount is scaled by that frame's time.
        Assert.Equal(new[] { 0.5f, 1, 0, 0.25f }, scaled);
    }

    [Fact]
    public void LifetimeEventRunsItsCurveOnceAndRestartRewinds()
    {
        LifetimeEvent lifetime = null;
        List<float> values = new List<float>();
        Game.Scene(() => lifetime = Make<LifetimeEvent>("Lifetime").Set("_lifetimeCurve", AnimationCurve.Linear(0, 0, 1, 1))
            .Set("_valueMultiplier", 10f).Set("_event", FloatEvent(values)));

        lifetime.Run();
        // With a linear curve over one second and a multiplier of 10, 1.5 s is enough to end at
        // 10, and the values only rise along the way.
        Host.Run(1.5f);
        Assert.Equal(10, values.Last());
        Assert.Equal(values.OrderBy(v => v), values);
        int count = values.Count;
        // A second Run after the curve has finished adds no value on the next frame, so the curve
        // plays only once.
        lifetime.Run();
        Host.Step();
        Assert.Equal(count, values.Count);

        // Restart rewinds to the start of the curve, so the value reported straight away is small
        // (1/6) again instead of 10.
        lifetime.Restart();
        Assert.Equal(1 / 6f, values.Last(), 3);
    }

    [Fact]
    public void LoopEventWrapsItsPhase()
    {
        LoopEvent loop = null;
        List<float> values = new List<float>();
        LoopEvent.floatEvent floatEvent = new LoopEvent.floatEvent();
        floatEvent.AddListener(values.Add);
        Game.Scene(() => loop = Make<LoopEvent>("Loop").Set("_speed", 2f).Set("_easing", AnimationCurve.Linear(0, 0, 1, 1)).Set("_event", floatEvent));

        loop.Run();
        Host.Step(0.4f);
        Host.Step(0.2f);
        loop.Stop();
        Host.Step(0.2f);

        // Speed 2 adds twice each step's seconds to the phase: 0.033 + 0.4 × 2 = 0.833, then 0.833
        // + 0.2 × 2 = 1.233, which wraps to 0.233. The step after Stop adds no value.
        Assert.Equal(new[] { 0.033f, 0.833f, 0.233f }, values.Select(v => (float)System.Math.Round(v, 3)));
    }

    [Fact]
    public void ThresholdEventRaisesEveryThresholdReached()
    {
        List<string> raised = new List<string>();
        ThresholdEvent.ThresholdData Threshold(float value) => new ThresholdEvent.ThresholdData().Set("_value", value).Set("_event", Event(raised, value.ToString()));
        // The component is built outside Game.Scene, so no frame runs before the triggers.
        ThresholdEvent threshold = Make<ThresholdEvent>("Threshold").Set("_thresholds", new[] { Threshold(0.5f), Threshold(0.6f) });

        threshold.TriggerThreshold(0.55f);
        threshold.TriggerThreshold(0.7f);

        // Each trigger raises every threshold at or below the value, including ones raised before.
        // 0.55 raises 0.5; 0.7 raises 0.5 again and then 0.6.
        Assert.Equal(new[] { "0.5", "0.5", "0.6" }, raised);
    }

    [Fact]
    public void SpawnersCopyTheirTemplateActiveWhereTheySay()
    {
        ObjectSpawn spawn = null;
        Spawner spawner = null;
        GameObject template = null;
        Game.Scene(() =>
        {
            template = new GameObject("Crate");
            template.SetActive(false);
            spawn = Make<ObjectSpawn>("Spawn", new Vector3(1, 2, 3)).Set("_spawnable", template);
            // With spawn point (0,1,0) and a max offset of zero, the clone lands exactly on the
            // spawner's (10,0,0) plus up.
            spawner = Make<Spawner>("Spawner", new Vector3(10, 0, 0)).Set("_spawneables", new[] { template }).Set("_spawnPoints", new[] { Vector3.up }).Set("_maxOffset", 0f);
        });

        spawn.Spawn();
        spawner.Spawn();

        // Clones are found by the "(Clone)" name suffix. The assertions take the first as
        // ObjectSpawn's clone and the second as Spawner's.
        GameObject[] crates = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Crate(Clone)").Select(t => t.gameObject).ToArray();
        Assert.Equal(new[] { new Vector3(1, 2, 3), new Vector3(10, 1, 0) }, crates.Select(c => c.transform.position));
        Assert.Same(spawner.transform, crates[1].transform.parent);
        // Spawning leaves the inactive template as it was.
        Assert.False(template.activeSelf);
    }

    [Fact]
    public void LifespanObjectIsGoneAfterItsLifeSpan()
    {
        GameObject shortLived = null;
        Game.Scene(() => shortLived = Make<LifespanObject>("ShortLived").Set("_lifeSpan", 1f).gameObject);

        Host.Run(0.9f);
        // A destroyed Unity object converts to false, so these check that it is alive at 0.9 s and
        // gone at 1.1 s, past its one-second life span.
        Assert.True(shortLived);
        Host.Run(0.2f);
        Assert.False(shortLived);
    }

    [Fact]
    public void ObjectEventsAndDestroyerActOnTheObjectsTheyAreGiven()
    {
        GameObject target = new GameObject("Target");
        Renderer renderer = target.AddComponent<Renderer>();
        ObjectEvents events = Make<ObjectEvents>("Events");
        ObjectDestroyer destroyer = events.gameObject.AddComponent<ObjectDestroyer>();

        events.DisableObject(target);
        Assert.False(target.activeSelf);
        events.EnableObject(target);
        Assert.True(target.activeSelf);

        // The cast picks the Object overload, which removes only the Renderer component and leaves
        // its GameObject alive.
        destroyer.DestroyTarget((Object)renderer);
        // Unity defers destruction to the end of the frame, so a step must pass before the check.
        Host.Step();
        Assert.False(renderer);
        Assert.True(target);
        destroyer.DestroyTarget(target);
        Host.Step();
        Assert.False(target);
    }

    [Fact]
    public void OnetimeEventRunsTheFirstTimeOnlyOnce()
    {
        PlayerPrefs.DeleteAll();
        List<string> raised = new List<string>();
        // Both builds use id 7. The scene reload discards the first component, so the second
        // learns it is a repeat only through saved data, which DeleteAll cleared at the start.
        void Build() => Make<OnetimeEvent>("Tutorial").Set("_id", 7).Set("_onFirstTime", Event(raised, "first")).Set("_onSubsequentTimes", Event(raised, "again"));

        Game.Scene(Build);
        Game.Scene(Build);

        Assert.Equal(new[] { "first", "again" }, raised);
    }

    [Fact]
    public void MaterialTweakerColoursOnlyItsOwnMaterial()
    {
        Material shared = new Material();
        MaterialTweaker tweaker = null;
        Game.Scene(() =>
        {
            GameObject model = new GameObject("Model");
            model.AddComponent<Renderer>().sharedMaterial = shared;
            tweaker = model.AddComponent<MaterialTweaker>();
        });

        tweaker.SetColor(Color.red);
        tweaker.SetAlpha(0.5f);

        // The renderer ends up with its own material, red at half alpha, while the shared material
        // keeps its default colour.
        Assert.Equal(new Color(1, 0, 0, 0.5f), tweaker.GetComponent<Renderer>().sharedMaterial.color);
        Assert.Equal(default(Color), shared.color);
    }
}
