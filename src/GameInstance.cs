using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One round of play: the player's hp, the AIs, the score and kills. The round ends once, when the
/// last AI dies or the player's hp reaches 0.
/// </summary>
public class GameInstance : MonoBehaviour
{
    public static GameInstance instance;

    public int originHp = 24;
    public PlayerControllerScript playerControllerScript;
    public PrefabManager prefabManager;
    public Transform[] aiSpawnPoints;
    public Transform addHpTextContainer;

    [HideInInspector] public int currentHp;
    [HideInInspector] public List<AIScript> ais = new List<AIScript>();
    [HideInInspector] public int score;
    [HideInInspector] public int killNum;
    [HideInInspector] public bool isEnded;

    private static readonly string[] killSounds = { "oneKill", "doubleKill", "tripleKill", "dominating", "godLike" };

    void Awake()
    {
        instance = this;
        currentHp = originHp;
    }

    /// <summary>
    /// Wired to the start button: one AI at each spawn point, then the player's top, the vehicles and
    /// the battle music start.
    /// </summary>
    public void StartGame()
    {
        for (int i = 0; i < aiSpawnPoints.Length; i++)
        {
            GameObject ai = Instantiate(prefabManager.aiPrefab);
            ai.transform.position = aiSpawnPoints[i].position;
            ais.Add(ai.GetComponent<AIScript>());
        }
        playerControllerScript.StartGame();
        VehicleScript[] vehicles = FindObjectsOfType<VehicleScript>();
        for (int i = 0; i < vehicles.Length; i++)
        {
            vehicles[i].gameStart = true;
        }
        GameStatus.instance.audioManager.PlayBgm("battleBgm");
    }

    public void AddHp(int n)
    {
        currentHp += n;
        // AddHpScript places the label at the player and removes it.
        GameObject text = Instantiate(prefabManager.addHpText, addHpTextContainer);
        text.GetComponent<AddHpScript>().text.text = "+" + n;
    }

    /// <summary>
    /// The player's side of AIScript.ReduceHp, with the same rule: delta is negative, the return value
    /// is the hp removed, capped at the current hp, and a diamond spawns on every call. At 0 the round
    /// is lost and the player's object is destroyed.
    /// </summary>
    public int ReduceHp(int delta)
    {
        SpawnDiamond(playerControllerScript.gameObject.transform.position);
        int result = 0;
        if (currentHp + delta >= 0)
        {
            result = -delta;
        }
        else
        {
            result = currentHp;
        }

        currentHp = Mathf.Clamp(currentHp + delta, 0, int.MaxValue);
        if (currentHp == 0)
        {
            EndGame();
            Destroy(playerControllerScript.gameObject);
        }
        return result;
    }

    /// <summary>
    /// A dropped diamond can't be eaten until DiamondSript clears its flag, 2 s later.
    /// </summary>
    public void SpawnDiamond(Vector3 position)
    {
        GameObject diamond = Instantiate(prefabManager.diamondPrefab);
        diamond.transform.position = position;
        diamond.GetComponent<DiamondSript>().onlyCanBeEatenAfterPassedTime = true;
    }

    public void AddDestroyedScore(int hp)
    {
        score += hp;
    }

    /// <summary>
    /// Each kill plays the next streak sound; every kill after the fifth plays "godLike".
    /// </summary>
    public void AddKillNum()
    {
        killNum++;
        GameStatus.instance.audioManager.PlayAudio(killSounds[Mathf.Clamp(killNum - 1, 0, killSounds.Length - 1)]);
    }

    /// <summary>
    /// The round is won when no AI is left.
    /// </summary>
    public void JudgeSucess()
    {
        if (ais.Count == 0)
        {
            EndGame();
        }
    }

    void EndGame()
    {
        if (isEnded)
        {
            return;
        }
        isEnded = true;
        if (null != playerControllerScript)
        {
            playerControllerScript.EndGame();
        }
        GameStatus.instance.audioManager.PlayEndGameBgm();
        if (score > GameStatus.instance.bestScore)
        {
            GameStatus.instance.bestScore = score;
            GameStatus.instance.saveLoad.SaveBestCoreAndBestDestroyPercent();
        }
    }
}
