/*
 * Plays out parts of a round in the scene built by Load: the start button, joystick input, gem
 * spawning and eating, hp-driven scale, buildings, trees, the vehicle, fights with AIs, and the AI
 * labels and edge markers. Tests move the player by setting its position, then run short stretches
 * of engine time. Afterwards they check positions, hp, scores, sounds and the saved best score.
 * Many expected numbers rest on the starting hp of 24 and on fixed scene positions, such as x 32,
 * where the player meets the building. The seeded Random from the base class keeps spawn counts
 * and AI names repeatable.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>What a round does, each part driven from its start.</summary>
public class RoundTests : GameTest
{
    [Fact]
    public void StartButtonSpawnsAnAiPerSpawnPointRollsTheTopAndStartsVehicles()
    {
        Scene scene = Load();
        Vector3 vehicleAt = scene.vehicle.transform.position;
        scene.startButton.onClick.Invoke();

        // AIs and spawn points pair index for index, and each AI starts exactly on its point.
        Assert.Equal(GameScene.AiCount, Game.ais.Count);
        for (int i = 0; i < Game.ais.Count; i++)
            Assert.Equal(Game.aiSpawnPoints[i].position, Game.ais[i].transform.position);
        Assert.True(Player.currentTuoluo.animator.GetBool("roll"));
        Assert.Same(Audio.battleBgm, Audio.bgmPlayer.clip);
        // A one-second run after start must carry the vehicle more than 2 units from where it
        // stood at load.
        Engine.Run(1);
        Assert.True(Vector3.Distance(vehicleAt, scene.vehicle.transform.position) > 2);
    }

    [Fact]
    public void JoystickDragMovesThePlayerThatWayAndReleaseStopsIt()
    {
        Load();
        // A drag 150 pixels straight up from the press point sends the player along world +z.
        // After one second it sits between z 7.5 and 8.5, with x held at 0.
        ControlPannelScript.instance.OnPointerDown(new PointerEventData { position = new Vector2(500, 500) });
        ControlPannelScript.instance.OnDrag(new PointerEventData { position = new Vector2(500, 650) });
        Engine.Run(1);
        Vector3 at = Player.transform.position;
        Assert.InRange(at.z, 7.5f, 8.5f);
        Assert.InRange(at.x, -0.01f, 0.01f);

        // Over half a second after release, z doesn't change to three decimals, so the player
        // stops at once with no glide.
        ControlPannelScript.instance.OnPointerUp(new PointerEventData { position = new Vector2(500, 650) });
        Engine.Run(0.5f);
        Assert.Equal(at.z, Player.transform.position.z, 3);
    }

    [Fact]
    public void GemsFillTheZoneRefillWhenGoneAndAreEatenByPlayerAndAi()
    {
        Scene scene = Load();
        Bounds zone = scene.spawner.GetComponent<BoxCollider>().bounds;
        // The spawner holds 5 to 9 gems; only their x is checked against its box collider's
        // bounds.
        Assert.InRange(scene.spawner.diamonds.Count, 5, 9);
        Assert.All(scene.spawner.diamonds, d => Assert.InRange(d.transform.position.x, zone.min.x, zone.max.x));
        // Destroyed gems are gone from the spawner's list after one frame, and within 10 seconds
        // it refills to the same range.
        foreach (GameObject d in scene.spawner.diamonds) Object.Destroy(d);
        Engine.Step();
        Assert.Empty(scene.spawner.diamonds);
        Engine.Run(10);
        Assert.InRange(scene.spawner.diamonds.Count, 5, 9);

        DiamondSript gem = Object.Instantiate(Game.prefabManager.diamondPrefab).GetComponent<DiamondSript>();
        gem.transform.position = Player.transform.position + new Vector3(1.5f, 0.5f, 0);
        Engine.Step();
        // AddHp is read after one frame has run. The loop stops as soon as the gem is destroyed,
        // and allows at most 300 frames for the player to eat a gem 1.5 units away.
        int gain = gem.AddHp;
        for (int i = 0; i < 300 && gem; i++) Engine.Step();
        Assert.False(gem);
        // Eating adds exactly AddHp to the starting 24 and shows it as a plus-prefixed popup in
        // the first child of the popup container.
        Assert.Equal(24 + gain, Game.currentHp);
        Assert.Equal("+" + gain, Game.addHpTextContainer.GetChild(0).GetComponent<AddHpScript>().text.text);

        scene.startButton.onClick.Invoke();
        Engine.Step();
        AIScript ai = Game.ais[0];
        DiamondSript aiGem = Object.Instantiate(Game.prefabManager.diamondPrefab).GetComponent<DiamondSript>();
        // In a started round, an AI eats a gem 0.5 units away within three seconds and gains its
        // AddHp the same way.
        aiGem.transform.position = ai.transform.position + new Vector3(0.5f, 0.5f, 0);
        Engine.Step();
        gain = aiGem.AddHp;
        Engine.Run(3);
        Assert.False(aiGem);
        Assert.Equal(24 + gain, ai.hp);
    }

    [Fact]
    public void PlayerScaleAndCameraDistanceFollowHp()
    {
        Scene scene = Load();
        Game.currentHp = 1000;
        Engine.Step();
        // At 1000 hp the player's scale is 5.5, the same value RuleTests expects for an AI. The
        // follow camera sits 22.5 back on an arm of 45, twice that distance.
        Assert.Equal(5.5f, Player.transform.localScale.x, 3);
        Assert.Equal(22.5f, scene.follow.CameraDistance, 3);
        Assert.Equal(45f, scene.follow.VerticalArmLength, 3);
    }

    [Fact]
    public void BuildingsBounceAWeakerPlayerAndBreakUnderAStrongerOne()
    {
        Scene scene = Load();
        float y = Player.transform.position.y;
        // At 10 hp the player can't break the building. The touch turns its text red, plays the
        // wall sound, vibrates once and lifts the player, and 0.3 seconds later the text is white
        // again.
        Game.currentHp = 10;
        MovePlayer(32, 0);
        Assert.Equal(Color.red, scene.building.text.color);
        Assert.Same(Audio.collideWall, Audio.wallCollideSource.clip);
        Assert.Equal(1, Handheld.vibrateCount);
        Assert.True(Player.transform.position.y > y);
        Engine.Run(0.3f);
        Assert.Equal(Color.white, scene.building.text.color);

        GameObject fragments = scene.building.fragments;
        // Moving to z -6 first takes the player off the building, so the move back to z 0 is a
        // fresh touch. Hp 10 bounced and hp 11 breaks it.
        MovePlayer(32, -6);
        Game.currentHp = 11;
        MovePlayer(32, 0);
        Assert.False(scene.building);
        Assert.True(fragments.activeSelf);
        // Breaking the building scores 10, destroys it, leaves its fragments active and plays the
        // broken-house sound.
        Assert.Equal(10, Game.score);
        Assert.Same(Audio.houseBroken, Audio.HouseBrokenSource.clip);

        // Near the big building at z 37, a player at 11 hp makes its renderer use a material named
        // Transparent. Back at z 25 the wall's own material returns, and at 600 hp the wall keeps
        // its own material even at z 37.
        MeshRenderer wall = scene.bigBuilding.GetComponent<MeshRenderer>();
        Material own = wall.material;
        MovePlayer(0, 37);
        Assert.Equal("Transparent", wall.material.name);
        MovePlayer(0, 25);
        Assert.Same(own, wall.material);
        Game.currentHp = 600;
        MovePlayer(0, 37);
        Assert.Same(own, wall.material);
    }

    [Fact]
    public void TouchedTreeIsLaunchedAndRemovedAfterLandingAndVehicleDrivesItsPoints()
    {
        Scene scene = Load();
        // A touch at x 11 throws the tree above y 2 within 0.3 seconds, and five seconds later the
        // tree is destroyed.
        MovePlayer(11, 0.8f);
        Engine.Run(0.3f);
        Assert.True(scene.tree.transform.position.y > 2);
        Engine.Run(5);
        Assert.False(scene.tree);

        scene.startButton.onClick.Invoke();
        // 14 seconds into a round, the vehicle is at z 19 to 20 and x -40 to -21, which fixes
        // where along its points it must be.
        Engine.Run(14);
        Vector3 at = scene.vehicle.transform.position;
        Assert.InRange(at.z, 19, 20);
        Assert.InRange(at.x, -40, -21);
    }

    [Fact]
    public void PlayerHitsAWeakerAiKillsWithStreakSoundsAndWinsOnTheLast()
    {
        AIScript ai = StartRound();
        // At 100 hp against 60, the hit moves 25 hp: the AI falls to 35 and the player rises to
        // 125. The hit drops exactly one gem that can't be eaten yet.
        ai.hp = 60;
        Game.currentHp = 100;
        float hitX = ai.transform.position.x - 0.8f;
        RunInto(ai);
        Assert.Equal(35, ai.hp);
        Assert.Equal(125, Game.currentHp);
        DiamondSript dropped = Object.FindObjectsOfType<DiamondSript>().Single(d => d.onlyCanBeEatenAfterPassedTime);
        // Half a second after the hit, the player has been knocked more than 2 units back along
        // -x. The dropped gem is still blocked about 1.8 seconds after the hit and edible by about
        // 2.1.
        Engine.Run(0.5f);
        Assert.True(Player.transform.position.x < hitX - 2);
        Engine.Run(1.3f);
        Assert.True(dropped.onlyCanBeEatenAfterPassedTime);
        Engine.Run(0.3f);
        Assert.False(dropped.onlyCanBeEatenAfterPassedTime);

        // Each pass sets the first AI in the list to 1 hp and hits it. The kill count and streak
        // sound step up with each kill, and only the third kill ends the round. The first AI
        // survived the earlier hit, so three AIs fall in all.
        string[] streak = { "oneKill", "doubleKill", "tripleKill" };
        Game.score = 50;
        for (int i = 0; i < streak.Length; i++)
        {
            AIScript next = Game.ais[0];
            next.hp = 1;
            RunInto(next);
            Assert.False(next);
            Assert.Equal(i + 1, Game.killNum);
            Assert.Equal(streak[i], Audio.audioPlayer.clip.name);
            Assert.Equal(i == streak.Length - 1, Game.isEnded);
            // Moving back to the origin takes the player off the last contact, so the next AI is
            // met fresh.
            MovePlayer(0, 0);
        }
        // Winning keeps the player alive and stops the roll, and the saved best score is 50, the
        // score set before the kills.
        Assert.True(Player);
        Assert.False(Player.currentTuoluo.animator.GetBool("roll"));
        Assert.Equal(50, (int)SaveFile()["BestScore"]);
    }

    [Fact]
    public void StrongerAiTakesThePlayersLastHpAndTheRoundIsLost()
    {
        AIScript ai = StartRound();
        // At 10 hp against 200, the AI takes all 10 (200 to 210). The player is destroyed, the
        // round ends and the music switches to the end clip.
        ai.hp = 200;
        Game.currentHp = 10;
        RunInto(ai);
        Assert.Equal(210, ai.hp);
        Assert.Equal(0, Game.currentHp);
        Assert.True(Game.isEnded);
        Assert.False(Player);
        Assert.Equal("endgame", Audio.bgmPlayer.clip.name);
    }

    [Fact]
    public void AiPatrolsChasesAWeakerPlayerAndGivesUpOnAStrongerOne()
    {
        AIScript ai = StartRound();
        Vector3 start = ai.transform.position;
        // Half a second after start, the AI is patrolling and has moved more than 1 unit.
        Engine.Run(0.5f);
        Assert.Equal(AIScript.AiStatus.Patrol, ai.aiStatus);
        Assert.True(Vector3.Distance(start, ai.transform.position) > 1);

        // A 10-hp player 4 units away on -x is weaker than the AI, so the AI chases it and sets
        // its agent's destination to the player's position. At 100 hp the player outweighs the
        // AI's 24, and within one frame the AI drops the target and patrols again.
        Game.currentHp = 10;
        MovePlayer(ai.transform.position.x - 4, ai.transform.position.z);
        Assert.Equal(AIScript.AiStatus.Chase, ai.aiStatus);
        Assert.Same(Player.transform, ai.chaseTarget);
        Assert.Equal(Player.transform.position, ai.agent.destination);

        Game.currentHp = 100;
        Engine.Step();
        Assert.Equal(AIScript.AiStatus.Patrol, ai.aiStatus);
        Assert.Null(ai.chaseTarget);
    }

    [Fact]
    public void NearAiGetsItsOverheadLabelAndFarAiAnEdgeMarker()
    {
        Scene scene = Load();
        scene.startButton.onClick.Invoke();
        AIScript near = Game.ais[0];
        // An AI placed at x 10 counts as near. It gets an overhead label showing hp 24 and a name
        // drawn from Status.randomsNames, placed 10 above it, and its edge marker stays hidden.
        near.transform.position = new Vector3(10, 0.5f, 0);
        Engine.Run(0.05f);
        NpcHpUI label = Object.FindObjectsOfType<ControlNpcHpUI>()[0].npcHpUis[0];
        NpcHpUI_Far[] markers = Object.FindObjectsOfType<StatusCanvasScript>()[0].npcHpUI_Fars;
        Assert.True(label.gameObject.activeSelf);
        Assert.Equal("24", label.hp.text);
        Assert.Equal(near.AIName, label.npcName.text);
        Assert.Contains(near.AIName, Status.randomsNames);
        Assert.Equal(near.transform.position.y + 10, label.transform.position.y, 1);
        Assert.False(markers[0].gameObject.activeSelf);

        Engine.Run(2);
        // Markers pair with AIs by index. Two seconds on, the third AI's marker shows its hp, 40
        // in from the right edge of the screen and 20 up.
        NpcHpUI_Far far = markers[2];
        Assert.True(far.gameObject.activeSelf);
        Assert.Equal(Game.ais[2].hp.ToString(), far.text.text);
        Assert.Equal(Screen.width - 40, far.rectTransform.anchoredPosition.x, 1);
        Assert.Equal(20, far.rectTransform.anchoredPosition.y, 1);
    }
}
