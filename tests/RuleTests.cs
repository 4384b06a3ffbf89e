/*
 * Pins down the numeric rules behind a round: how hp maps to scale and agent radius, what ReduceHp
 * returns and when it kills, and how many bounces vibrate. It also covers when a hit pushes back,
 * whom an AI chases, and that an unreadable save stops the scene from building. Most tests start a
 * round to get AIs, set hp directly, and step the engine once or briefly before checking.
 */
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>The rules that a round rests on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void HpMapsToScaleOnBothSidesOfOriginHp()
    {
        AIScript ai = StartRound();
        // Hp 12, half the starting 24, gives scale 0.75 for both player and AI. The agent radius
        // shrinks as scale grows: 1.5625 at 0.75 and 1.05 at 5.5. 5000 hp gives scale 10.
        Game.currentHp = 12;
        ai.hp = 12;
        Engine.Step();
        Assert.Equal(0.75f, Player.transform.localScale.x, 3);
        Assert.Equal(0.75f, ai.transform.localScale.x, 3);
        Assert.Equal(1.5625f, ai.agent.radius, 3);

        ai.hp = 1000;
        Engine.Step();
        Assert.Equal(5.5f, ai.transform.localScale.x, 3);
        Assert.Equal(1.05f, ai.agent.radius, 3);
        ai.hp = 5000;
        Engine.Step();
        Assert.Equal(10f, ai.transform.localScale.x, 3);
    }

    [Fact]
    public void ReduceHpReturnsWhatWasTakenCappedAtTheHpLeftAndKillsAtZero()
    {
        AIScript ai = StartRound();
        int diamonds = Object.FindObjectsOfType<DiamondSript>().Length;
        ai.hp = 10;
        // ReduceHp takes a negative amount and returns what was actually taken, so asking 25 of 10
        // returns 10. A frame later the AI is gone and out of Game.ais, and the round goes on.
        Assert.Equal(10, ai.ReduceHp(-25));
        Engine.Step();
        Assert.False(ai);
        Assert.DoesNotContain(ai, Game.ais);
        Assert.False(Game.isEnded);

        AIScript last = Game.ais[1];
        // After the first removal, index 0 and index 1 are the two AIs left. Emptying both at
        // their starting 24 ends the round at once, with no step, and leaves the player alive.
        Game.ais[0].ReduceHp(-24);
        Assert.Equal(24, last.ReduceHp(-24));
        Assert.True(Game.isEnded);
        Assert.True(Player);

        // The player follows the same rule: taking 7 from 30 leaves 23, and asking 100 of 23
        // returns 23 and leaves 0. A frame later the player is gone and five more gems exist.
        Game.currentHp = 30;
        Assert.Equal(7, Game.ReduceHp(-7));
        Assert.Equal(23, Game.currentHp);
        Assert.Equal(23, Game.ReduceHp(-100));
        Assert.Equal(0, Game.currentHp);
        Engine.Step();
        Assert.False(Player);
        Assert.Equal(diamonds + 5, Object.FindObjectsOfType<DiamondSript>().Length);
    }

    [Fact]
    public void PlayerBouncesFiveTimesInARowThenTheSixthTouchResetsTheCount()
    {
        Load();
        Game.currentHp = 5;
        // At 5 hp every touch of the building is a bounce. Touches one to five each vibrate once,
        // the sixth vibrates nothing, and the seventh vibrates again, so the counts run 1, 2, 3,
        // 4, 5, 5, 6.
        for (int touch = 1; touch <= 7; touch++)
        {
            MovePlayer(32, -6);
            MovePlayer(32, 0);
            Assert.Equal(touch <= 5 ? touch : touch - 1, Handheld.vibrateCount);
        }
    }

    [Fact]
    public void PushBackOnlyWhileTheLeadIsUnder500()
    {
        AIScript ai = StartRound();
        ai.hp = 400;
        Game.currentHp = 1000;
        // Against the 400-hp AI, the hit takes 250, fires one impulse and puts the AI in Jump.
        RunInto(ai);
        Assert.Equal(150, ai.hp);
        Assert.Equal(1, Player.impulseSource.impulseCount);
        Assert.Equal(AIScript.AiStatus.Jump, ai.aiStatus);

        AIScript strong = Game.ais[1];
        strong.hp = 2000;
        Game.currentHp = 1000;
        // Against the 2000-hp AI, two more impulses fire, bringing the total to 3, and the AI
        // doesn't jump.
        RunInto(strong);
        Assert.Equal(3, Player.impulseSource.impulseCount);
        Assert.NotEqual(AIScript.AiStatus.Jump, strong.aiStatus);
    }

    [Fact]
    public void SearchTargetChasesWeakerAisButNothingOnOtherLayers()
    {
        AIScript ai = StartRound();
        AIScript weak = Game.ais[1];
        weak.hp = 10;
        // An AI with 10 hp placed 4 units from the first AI becomes its chase target within 0.1
        // seconds.
        weak.transform.position = ai.transform.position + new Vector3(0, 0, 4);
        Engine.Run(0.1f);
        Assert.Same(weak.transform, ai.chaseTarget);
        Assert.Equal(AIScript.AiStatus.Chase, ai.aiStatus);

        AIScript lone = Game.ais[2];
        lone.hp = 100;
        Game.currentHp = 1000;
        // An AI placed at x 32, z 4, with the player at 1000 hp, finds no target and keeps
        // patrolling.
        lone.transform.position = new Vector3(32, 0.5f, 4);
        Engine.Run(0.1f);
        Assert.Null(lone.chaseTarget);
        Assert.Equal(AIScript.AiStatus.Patrol, lone.aiStatus);
    }

    [Fact]
    public void UnreadableSaveFileFailsTheStart()
    {
        Directory.CreateDirectory(saveFolder);
        File.WriteAllText(Path.Combine(saveFolder, "save"), "not json");
        // A save that isn't JSON makes GameScene.Build throw a JsonReaderException or a subclass
        // of it, instead of starting on defaults.
        Assert.ThrowsAny<JsonReaderException>(() => GameScene.Build());
    }
}
