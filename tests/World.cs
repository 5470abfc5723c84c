using System;
using System.IO;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

// The engine stand-in and the game's singletons are shared: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
    /// <summary>A new engine and a PlayerPrefs folder of the test's own.</summary>
    public static string Fresh()
    {
        Engine.Reset();
        Unibiller.TestPurchasesSucceed = false;
        AdColony.FilledZones.Clear();
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = folder;
        return folder;
    }

    /// <summary>The example's scene, its board loaded and shown, in pre-game.</summary>
    public static GameScene Loaded(string folder = null)
    {
        GameScene scene = GameScene.Build(folder ?? Fresh());
        scene.Run(2f);
        return scene;
    }

    public static MatchColumn Fill(MatchColumn column, params int[] ids)
    {
        column.PresetPieceIDs = ids;
        column.FillColumn();
        return column;
    }

    /// <summary>No match yet; swiping piece 0 down makes pieces 1 to 3 match.</summary>
    public static MatchColumn NearMatch(MatchColumn column)
    {
        return Fill(column, 0, 1, 0, 0, 2, 3);
    }

    /// <summary>Ends the pre-game with a match in the start column.</summary>
    public static GameScene Playing()
    {
        GameScene scene = Loaded();
        scene.Swipe(NearMatch(scene.Board.StartColumn), 0, false);
        return scene;
    }

    public static void RunUntil(GameScene scene, Func<bool> done, float maxSeconds = 120)
    {
        for (float t = 0; t < maxSeconds && !done(); t += GameScene.FrameTime)
            Engine.Frame(GameScene.FrameTime);
        Assert.True(done());
    }

    /// <summary>An FSM whose "Run" state holds the actions and moves to "Done" on any of the events.</summary>
    public static PlayMakerFSM Fsm(GameObject owner, FsmStateAction[] actions, params string[] events)
    {
        owner.SetActive(false);
        PlayMakerFSM fsm = owner.AddComponent<PlayMakerFSM>();
        fsm.Fsm.AddState("Run", actions);
        fsm.Fsm.AddState("Done");
        foreach (string e in events)
            fsm.Fsm.AddTransition("Run", e, "Done");
        owner.SetActive(true);
        Engine.Frame(GameScene.FrameTime);
        return fsm;
    }
}
