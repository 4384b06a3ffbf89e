using UnityEngine;
using UnityEngine.UI;

public class ConfigPannel : MonoBehaviour
{
    public Toggle muteToggle;
    public Toggle ShakeToggle;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    /// <summary>
    /// Checked means sound on.
    /// </summary>
    public void OnMuteCheckChanged(bool isChecked)
    {
        if (isChecked == true)
        {
            GameStatus.instance.audioManager.UnMute();
        }
        else
        {
            GameStatus.instance.audioManager.Mute();
        }
        // Unassigned while SaveLoad's constructor restores the file's own values.
        GameStatus.instance.saveLoad?.SaveConfig(!muteToggle.isOn, ShakeToggle.isOn);
    }

    /// <summary>
    /// Checked allows vibration.
    /// </summary>
    public void OnSHakedCheckChanged(bool isChecked)
    {
        GameStatus.instance.SetCanVibrate(isChecked);
        GameStatus.instance.saveLoad?.SaveConfig(!muteToggle.isOn, ShakeToggle.isOn);
    }
}
