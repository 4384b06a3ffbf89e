using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Plays one round: presses start, holds the joystick toward +x and prints a line each second.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scene scene = GameScene.Build();
        Engine.Step();
        scene.startButton.onClick.Invoke();
        ControlPannelScript.instance.OnPointerDown(new PointerEventData { position = new Vector2(540, 400) });
        ControlPannelScript.instance.OnDrag(new PointerEventData { position = new Vector2(640, 400) });

        GameInstance game = GameInstance.instance;
        for (int second = 1; second <= 20 && !game.isEnded; second++)
        {
            Engine.Run(1);
            string position = game.playerControllerScript ? game.playerControllerScript.transform.position.ToString() : "gone";
            Console.WriteLine($"{second,2} s  hp {game.currentHp,4}  player {position}  AIs left {game.ais.Count}  score {game.score}  kills {game.killNum}");
        }
        Console.WriteLine(!game.isEnded ? "The round is still on." : game.playerControllerScript ? "The round is won." : "The round is lost.");
    }
}
