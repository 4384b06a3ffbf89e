using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Progress, settings and the shop's data; one per game. SaveLoad fills the progress fields in Awake.
/// </summary>
public class GameStatus : MonoBehaviour
{
    public static GameStatus instance;

    public AudioManager audioManager;
    public GameObject configPannel;
    public SelectTuoluoPanel selectTuoluoPannel;
    public List<TuoluoScriptableObject> tuoluos;
    public string[] randomsNames;
    public Text alertText;

    [HideInInspector] public string playerName;
    [HideInInspector] public int gold;
    [HideInInspector] public int currentExp;
    [HideInInspector] public int nextExp;
    [HideInInspector] public int level;
    [HideInInspector] public int bestScore;
    [HideInInspector] public float bestDestroyPercent;
    [HideInInspector] public string selectedTuoluoName = "b1";
    [HideInInspector] public int count;
    [HideInInspector] public SaveLoad saveLoad;

    private bool canVibrate = true;

    void Awake()
    {
        instance = this;
        // SaveLoad reads the instance, the tops, the config panel and the audio manager.
        saveLoad = new SaveLoad();
    }

    void Start()
    {
        audioManager.PlayBgm("indexBgm");
    }

    /// <summary>
    /// A negative delta spends gold. The new total is saved at once.
    /// </summary>
    public void AddGold(int delta)
    {
        gold += delta;
        saveLoad.SaveGold();
    }

    public void ActiveTuoluo(string tuoluoName)
    {
        for (int i = 0; i < tuoluos.Count; i++)
        {
            if (tuoluos[i].tuoluoName.Equals(tuoluoName))
            {
                tuoluos[i].isObtained = true;
            }
        }
        saveLoad.SaveUnlockedTuoluo(tuoluoName);
        // The shop is rebuilt so the item shows its equip button.
        selectTuoluoPannel.InitSelectTuoluoPannel();
    }

    /// <summary>
    /// The selection is saved when the shop closes (SelectTuoluoPanel.Hide).
    /// </summary>
    public void ChangeSelectTuoluoName(string tuoluoName)
    {
        selectedTuoluoName = tuoluoName;
    }

    public void ShowAlert(string msg)
    {
        StartCoroutine(DoShowAlert(msg));
    }

    IEnumerator DoShowAlert(string msg)
    {
        alertText.text = msg;
        alertText.gameObject.SetActive(true);
        yield return new WaitForSeconds(2.0f);
        alertText.gameObject.SetActive(false);
    }

    /// <summary>
    /// The shake toggle follows the setting. Its handler calls back here, and stops there since the
    /// toggle no longer changes.
    /// </summary>
    public void SetCanVibrate(bool value)
    {
        canVibrate = value;
        configPannel.GetComponent<ConfigPannel>().ShakeToggle.isOn = value;
    }

    public void Vibrate()
    {
        if (canVibrate)
        {
            Handheld.Vibrate();
        }
    }
}
