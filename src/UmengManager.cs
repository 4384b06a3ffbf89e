using UnityEngine;

public class UmengManager : MonoBehaviour
{

    /// <summary>
    /// Analytics start once, when this component starts. The arguments are the app key and the
    /// channel id.
    /// </summary>
    void Start()
    {
        //初始化添加插件ID
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "Taptap");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
