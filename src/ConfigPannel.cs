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
    }

    /// <summary>
    /// Checked allows vibration. Neither handler writes the save file.
    /// </summary>
    public void OnSHakedCheckChanged(bool isChecked)
    {
        GameStatus.instance.SetCanVibrate(isChecked);
    }
}
