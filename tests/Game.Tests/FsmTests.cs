/*
 * Tests of the FSM framework. Probe is a scene FSM with a log, and Step states log their entry and
 * exit, swapping on their next update to whatever state is in Next. Kept is a persistent FSM that
 * counts scene loads. The tests check when SwapState takes effect, how the fixed-update list
 * follows the current state, what a full scene load does to scene and persistent FSMs, and how
 * long LgAdditiveLoadState waits. Each test destroys its FSMs, because LgFsmManager outlives the
 * test.
 */
using System.Collections.Generic;
using System.Reflection;
using EvbeNia;
using EvbeNia.FsmManagement;
using EvbeNia.HelperStates;
using UnityEngine;
using Xunit;

public class FsmTests : GameTest
{
    class Probe : LgFsm
    {
        public List<string> Log = new List<string>();

        public Probe() : base("Probe")
        {
        }

        public override void OnApplicationUnloadScene()
        {
            Log.Add("unload");
        }
    }

    class Kept : LgPersistentFsm
    {
        public int Loads;

        public Kept() : base("Kept")
        {
        }

        public override bool IsInitialized()
        {
            return true;
        }

        public override void DoOnApplicationLoadScene()
        {
            Loads++;
        }
    }

    class Step : LgFsmState
    {
        readonly Probe probe;
        readonly string name;
        public LgFsmState Next;

        public Step(Probe probe, string name) : base(probe)
        {
            this.probe = probe;
            this.name = name;
        }

        public override void EnterState()
        {
            probe.Log.Add("enter " + name);
        }

        public override void ExitState()
        {
            probe.Log.Add("exit " + name);
        }

        public override void DoUpdate()
        {
            if (Next != null)
            {
                // Next is cleared after the request so this state asks to swap only once.
                SwapState(Next);
                Next = null;
                probe.Log.Add("swapped " + name);
            }
        }
    }

    class PhysicsStep : Step
    {
        public int Steps;
        public float Delta;

        public PhysicsStep(Probe probe, string name) : base(probe, name)
        {
        }

        public override void DoPhysicsUpdate()
        {
            Steps++;
            Delta = GetDeltaTime();
        }
    }

    [Fact]
    public void SwapStateExitsAndEntersInTheNextLateUpdate()
    {
        GameHarness.Boot();
        Probe fsm = new Probe();
        Step a = new Step(fsm, "a");
        a.Next = new Step(fsm, "b");
        fsm.Start();
        fsm.SwapState(a);
        // SwapState only queues the change: nothing has been entered yet.
        Assert.Empty(fsm.Log);

        Assert.True(GameHarness.RunUntil(() => fsm.Log.Contains("swapped a"), 5));
        // "swapped a" comes before "exit a", so a swap asked for in DoUpdate is carried out later
        // in the frame, in the late update.
        Assert.Equal(new[] { "enter a", "swapped a", "exit a", "enter b" }, fsm.Log);
        // State names end in the nested class name, here "+Step".
        Assert.EndsWith("+Step", fsm.GetCurrentStateName());

        fsm.SwapState(null);
        // A swap to null is deferred like any other: the FSM is not in the null state until a
        // frame has run.
        Assert.False(fsm.IsNullState());
        GameHarness.Frames(1);
        Assert.Equal("exit b", fsm.Log[fsm.Log.Count - 1]);
        Assert.True(fsm.IsNullState());
        Assert.Equal("null", fsm.GetCurrentStateName());
        fsm.Destroy();
    }

    [Fact]
    public void OnlyStatesThatOverrideDoPhysicsUpdateKeepTheFsmOnTheFixedUpdateList()
    {
        GameHarness.Boot();
        LgListenerList fixedList = (LgListenerList)typeof(LgFsmManager)
            .GetField("fixedUpdateListeners", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(LgFsmManager.onlyInstance);
        Probe fsm = new Probe();
        PhysicsStep physics = new PhysicsStep(fsm, "physics");
        fsm.Start();
        fsm.SwapState(physics);
        GameHarness.Frames(1);
        // The FSM is on fixedUpdateListeners while its state overrides DoPhysicsUpdate.
        Assert.True(fixedList.Contains(fsm));
        float from = Time.fixedTime;
        GameHarness.Frames(5);
        // There is one physics step per fixed tick, so the count equals the fixed time elapsed
        // over fixedDeltaTime, rounded, and GetDeltaTime inside a physics update gives
        // fixedDeltaTime.
        Assert.Equal(Mathf.RoundToInt((Time.fixedTime - from) / Time.fixedDeltaTime), physics.Steps);
        Assert.Equal(Time.fixedDeltaTime, physics.Delta);

        // A plain state drops the FSM from the list, the physics state puts it back, and null
        // drops it again, each one frame after the swap.
        fsm.SwapState(new Step(fsm, "plain"));
        GameHarness.Frames(1);
        Assert.False(fixedList.Contains(fsm));
        fsm.SwapState(physics);
        GameHarness.Frames(1);
        Assert.True(fixedList.Contains(fsm));
        fsm.SwapState(null);
        GameHarness.Frames(1);
        Assert.False(fixedList.Contains(fsm));
        fsm.Destroy();
    }

    [Fact]
    public void ASceneLoadDestroysSceneFsmsAndKeepsPersistentOnes()
    {
        GameHarness.Boot();
        Probe scene = new Probe();
        scene.Start();
        scene.SwapState(new Step(scene, "s"));
        Kept kept = new Kept();
        kept.Start();
        GameHarness.Frames(1);

        LgCore.LoadLevel("FsmTestScene");
        GameObject.Find("FsmTestScene").GetComponent<BaLgCoreLoader>().enabled = false;
        // The level load must call OnApplicationUnloadScene on the scene FSM, unregister it and
        // clear its name, while Kept stays registered.
        Assert.Contains("unload", scene.Log);
        Assert.False(LgFsmManager.onlyInstance.IsListener(scene));
        Assert.Null(scene.GetName());
        Assert.True(LgFsmManager.onlyInstance.IsListener(kept));
        GameHarness.Frames(1);
        // Kept's DoOnApplicationLoadScene runs once, on the frame after the load.
        Assert.Equal(1, kept.Loads);
        kept.Destroy();
    }

    [Fact]
    public void AdditiveLoadStateWaitsForTheLoadsAndTenTicksBeforeTheNextState()
    {
        GameHarness.Boot();
        Probe fsm = new Probe();
        fsm.Start();
        // LgAdditiveLoadState is given the state to go to next and the scene to load.
        fsm.SwapState(new LgAdditiveLoadState(fsm, new Step(fsm, "next"), "fsm_test_additive"));
        GameHarness.Frames(1);
        Assert.True(LgCore.IsLoadingLevel());

        int frames = 0;
        // Frames are counted until "next" is entered, up to 40. The load plus the ten-tick wait
        // must take between 10 and 20 frames.
        while (!fsm.Log.Contains("enter next") && frames < 40)
        {
            GameHarness.Frames(1);
            frames++;
        }
        Assert.False(LgCore.IsLoadingLevel());
        Assert.InRange(frames, 10, 20);
        fsm.Destroy();
    }
}
