using System;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts in a fresh world, with a seeded Random and its own save folder.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "tuoluo-test-" + Guid.NewGuid());

    protected GameTest()
    {
        Engine.Reset();
        UnityEngine.Random.InitState(7);
        Application.persistentDataPath = saveFolder;
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(saveFolder)) Directory.Delete(saveFolder, true);
    }

    protected static GameInstance Game => GameInstance.instance;
    protected static GameStatus Status => GameStatus.instance;
    protected static PlayerControllerScript Player => GameInstance.instance.playerControllerScript;
    protected static AudioManager Audio => GameStatus.instance.audioManager;

    /// <summary>The scene, loaded and run for one frame.</summary>
    protected static Scene Load()
    {
        Scene scene = GameScene.Build();
        Engine.Step();
        return scene;
    }

    /// <summary>Puts the player just beside the AI, touching it.</summary>
    protected static void RunInto(AIScript ai) => MovePlayer(ai.transform.position.x - 0.8f, ai.transform.position.z);

    /// <summary>The scene loaded, the start button pressed and one frame run; the first AI.</summary>
    protected static AIScript StartRound()
    {
        Load().startButton.onClick.Invoke();
        Engine.Step();
        return Game.ais[0];
    }

    protected JObject SaveFile() => JObject.Parse(File.ReadAllText(Path.Combine(saveFolder, "save")));

    /// <summary>Puts the player at x, z on its current height and runs a few physics steps.</summary>
    protected static void MovePlayer(float x, float z)
    {
        Player.transform.position = new Vector3(x, Player.transform.position.y, z);
        Engine.Run(0.05f);
    }
}
