/*
 * Keeps player progress and settings in a single JSON file named save under
 * Application.persistentDataPath. If the file is missing, the constructor writes a default
 * document; otherwise it parses the file and copies each value into GameStatus.instance, including
 * the mute toggle and audio state. Each Save method rereads the whole file, changes only its own
 * keys and rewrites the full document, so keys saved by the other methods survive. All of them
 * assume the file exists, which the constructor ensures.
 */
using System.IO;
using System.Text;
using UnityEngine;
using Newtonsoft.Json.Linq;

public class SaveLoad
{

    private string path;

    private string filePath;

    public SaveLoad()
    {
        path = UnityEngine.Application.persistentDataPath;
        if (Directory.Exists(path) == false)
        {
            Directory.CreateDirectory(path);
        }
        filePath = path + "/save";
        Debug.Log(filePath);
        if (File.Exists(filePath) == false)
        {
            // The file was just found absent, so this creates it.
            FileStream fs = File.Open(filePath, System.IO.FileMode.OpenOrCreate, FileAccess.ReadWrite);
            using (fs)
            {
                // On a first run nothing is copied into GameStatus, so its own initial values stay
                // in effect.
                JObject jsonObject = new JObject();
                jsonObject["PlayerName"] = "Player";

                jsonObject["Gold"] = 0;
                //等级
                jsonObject["CurrentExp"] = 0;
                jsonObject["NextExp"] = 50;
                jsonObject["Level"] = 1;

                //能量与破坏百分比
                jsonObject["BestScore"] = 0;
                jsonObject["BestDestroyPercent"] = 0;

                //设置
                jsonObject["Mute"] = false;
                jsonObject["CanVibrate"] = true;

                // The default selection is the top named b1, and TuoluoUnLockInfo starts empty, so
                // the file marks no top as obtained.
                jsonObject["SelectedTuoluoName"] = "b1";
                jsonObject["TuoluoUnLockInfo"] = new JObject();


                byte[] b = Encoding.UTF8.GetBytes(jsonObject.ToString());
                fs.Write(b, 0, b.Length);
                fs.Flush();
            }
        }
        else
        {
            FileStream fs = File.Open(filePath, System.IO.FileMode.Open, FileAccess.Read);
            JObject jsonObject;
            using (fs)
            {
                // Reads the whole file into one buffer sized by its length, then parses it as
                // UTF-8 JSON.
                byte[] b = new byte[fs.Length];
                fs.Read(b, 0, b.Length);
                string str = Encoding.UTF8.GetString(b);
                jsonObject = JObject.Parse(str);
            }
            // Every key that the default block writes is expected here, and each is cast directly
            // to its C# type.
            GameStatus.instance.playerName = (string)jsonObject["PlayerName"];


            GameStatus.instance.gold = (int)jsonObject["Gold"];
            //等级
            GameStatus.instance.currentExp = (int)jsonObject["CurrentExp"];
            GameStatus.instance.nextExp = (int)jsonObject["NextExp"];
            GameStatus.instance.level = (int)jsonObject["Level"];
            //能量与破坏百分比
            GameStatus.instance.bestScore = (int)jsonObject["BestScore"];
            // Read as a float, though the default block writes the integer 0.
            GameStatus.instance.bestDestroyPercent = (float)jsonObject["BestDestroyPercent"];
            //设置
            GameStatus.instance.SetCanVibrate((bool)jsonObject["CanVibrate"]);
            GameStatus.instance.selectedTuoluoName = (string)jsonObject["SelectedTuoluoName"];

            // The file stores Mute, but the toggle is checked when sound is on, so the toggle gets
            // the opposite of the stored value.
            if ((bool)jsonObject["Mute"] == true)
            {
                // Requires GameStatus.instance.configPannel to carry a ConfigPannel component.
                GameStatus.instance.configPannel.GetComponent<ConfigPannel>().muteToggle.isOn = false;
                GameStatus.instance.audioManager.Mute();
            }
            else
            {
                GameStatus.instance.configPannel.GetComponent<ConfigPannel>().muteToggle.isOn = true;
                GameStatus.instance.audioManager.UnMute();
            }


            // A top counts as obtained if its name is present as a key; the stored value is not
            // read, and tops missing from the file keep their current isObtained.
            JObject tuoluoUnlockInfo = (JObject)jsonObject["TuoluoUnLockInfo"];
            for (int i = 0; i < GameStatus.instance.tuoluos.Count; i++)
            {
                JToken token;
                if (tuoluoUnlockInfo.TryGetValue(GameStatus.instance.tuoluos[i].tuoluoName, out token) == true)
                {
                    GameStatus.instance.tuoluos[i].isObtained = true;
                }
            }

        }
    }

    /// <summary>
    /// isMute is written as given, and ConfigPannel passes the inverse of its mute toggle. The read
    /// stream is disposed before the same path is reopened for writing.
    /// </summary>
    public void SaveConfig(bool isMute, bool canVibrate)
    {
        JObject jsonObject;
        FileStream rfs = File.Open(filePath, System.IO.FileMode.Open, FileAccess.Read);
        using (rfs)
        {
            byte[] b = new byte[rfs.Length];
            rfs.Read(b, 0, b.Length);
            string str = Encoding.UTF8.GetString(b);
            jsonObject = JObject.Parse(str);
        }

        // FileMode.Create truncates the existing file, so the updated document replaces it
        // completely.
        FileStream wfs = File.Open(filePath, System.IO.FileMode.Create, FileAccess.ReadWrite);
        using (wfs)
        {
            jsonObject["Mute"] = isMute;
            jsonObject["CanVibrate"] = canVibrate;
            byte[] b = Encoding.UTF8.GetBytes(jsonObject.ToString());
            wfs.Write(b, 0, b.Length);
            wfs.Flush();
        }

    }

    /// <summary>
    /// Copies the current GameStatus.selectedTuoluoName, so that field must be set before the call.
    /// </summary>
    public void SaveSelectedTuoluoName()
    {
        JObject jsonObject;
        FileStream rfs = File.Open(filePath, System.IO.FileMode.Open, FileAccess.Read);
        using (rfs)
        {
            byte[] b = new byte[rfs.Length];
            rfs.Read(b, 0, b.Length);
            string str = Encoding.UTF8.GetString(b);
            jsonObject = JObject.Parse(str);
        }

        FileStream wfs = File.Open(filePath, System.IO.FileMode.Create, FileAccess.ReadWrite);
        using (wfs)
        {
            jsonObject["SelectedTuoluoName"] = GameStatus.instance.selectedTuoluoName;
            byte[] b = Encoding.UTF8.GetBytes(jsonObject.ToString());
            wfs.Write(b, 0, b.Length);
            wfs.Flush();
        }
    }

    public void SaveUnlockedTuoluo(string tuoluoName)
    {
        JObject jsonObject;
        FileStream rfs = File.Open(filePath, System.IO.FileMode.Open, FileAccess.Read);
        using (rfs)
        {
            byte[] b = new byte[rfs.Length];
            rfs.Read(b, 0, b.Length);
            string str = Encoding.UTF8.GetString(b);
            jsonObject = JObject.Parse(str);
        }

        FileStream wfs = File.Open(filePath, System.IO.FileMode.Create, FileAccess.ReadWrite);
        using (wfs)
        {
            // Adds or overwrites this name's entry under TuoluoUnLockInfo, so saving the same name
            // twice still leaves one entry.
            jsonObject["TuoluoUnLockInfo"][tuoluoName] = true;
            byte[] b = Encoding.UTF8.GetBytes(jsonObject.ToString());
            wfs.Write(b, 0, b.Length);
            wfs.Flush();
        }
    }


    /// <summary>
    /// Writes GameStatus.instance.gold as it stands now; no other key changes.
    /// </summary>
    public void SaveGold()
    {
        JObject jsonObject;
        FileStream rfs = File.Open(filePath, System.IO.FileMode.Open, FileAccess.Read);
        using (rfs)
        {
            byte[] b = new byte[rfs.Length];
            rfs.Read(b, 0, b.Length);
            string str = Encoding.UTF8.GetString(b);
            jsonObject = JObject.Parse(str);
        }

        FileStream wfs = File.Open(filePath, System.IO.FileMode.Create, FileAccess.ReadWrite);
        using (wfs)
        {
            jsonObject["Gold"] = GameStatus.instance.gold;
            byte[] b = Encoding.UTF8.GetBytes(jsonObject.ToString());
            wfs.Write(b, 0, b.Length);
            wfs.Flush();
        }
    }


    /// <summary>
    /// Takes the values as arguments, where the other Save methods read GameStatus.
    /// </summary>
    public void SaveExpAndLevel(int level, int currentExp, int nextExp)
    {
        JObject jsonObject;
        FileStream rfs = File.Open(filePath, System.IO.FileMode.Open, FileAccess.Read);
        using (rfs)
        {
            byte[] b = new byte[rfs.Length];
            rfs.Read(b, 0, b.Length);
            string str = Encoding.UTF8.GetString(b);
            jsonObject = JObject.Parse(str);
        }

        FileStream wfs = File.Open(filePath, System.IO.FileMode.Create, FileAccess.ReadWrite);
        using (wfs)
        {
            jsonObject["CurrentExp"] = currentExp;
            jsonObject["NextExp"] = nextExp;
            jsonObject["Level"] = level;
            byte[] b = Encoding.UTF8.GetBytes(jsonObject.ToString());
            wfs.Write(b, 0, b.Length);
            wfs.Flush();
        }
    }
    /// <summary>
    /// Stores whatever GameStatus holds for both best values, without comparing them to the saved
    /// ones.
    /// </summary>
    public void SaveBestCoreAndBestDestroyPercent()
    {
        JObject jsonObject;
        FileStream rfs = File.Open(filePath, System.IO.FileMode.Open, FileAccess.Read);
        using (rfs)
        {
            byte[] b = new byte[rfs.Length];
            rfs.Read(b, 0, b.Length);
            string str = Encoding.UTF8.GetString(b);
            jsonObject = JObject.Parse(str);
        }

        FileStream wfs = File.Open(filePath, System.IO.FileMode.Create, FileAccess.ReadWrite);
        using (wfs)
        {
            jsonObject["BestScore"] = GameStatus.instance.bestScore;
            jsonObject["BestDestroyPercent"] = GameStatus.instance.bestDestroyPercent;
            byte[] b = Encoding.UTF8.GetBytes(jsonObject.ToString());
            wfs.Write(b, 0, b.Length);
            wfs.Flush();
        }
    }

    /// <summary>
    /// Stores GameStatus.instance.playerName under the PlayerName key.
    /// </summary>
    public void SaveName()
    {
        JObject jsonObject;
        FileStream rfs = File.Open(filePath, System.IO.FileMode.Open, FileAccess.Read);
        using (rfs)
        {
            byte[] b = new byte[rfs.Length];
            rfs.Read(b, 0, b.Length);
            string str = Encoding.UTF8.GetString(b);
            jsonObject = JObject.Parse(str);
        }

        FileStream wfs = File.Open(filePath, System.IO.FileMode.Create, FileAccess.ReadWrite);
        using (wfs)
        {
            jsonObject["PlayerName"] = GameStatus.instance.playerName;
            byte[] b = Encoding.UTF8.GetBytes(jsonObject.ToString());
            wfs.Write(b, 0, b.Length);
            wfs.Flush();
        }
    }
}
