/*
 * Each physics step places one world-space hp panel over each active AI, pairing panel i with
 * GameInstance.instance.ais[i]. Every panel is hidden first, so panels for missing or inactive
 * AIs, and panels past the end of ais, stay hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlNpcHpUI : MonoBehaviour
{
    public NpcHpUI[] npcHpUis;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void FixedUpdate()
    {
        for (int i = 0; i < npcHpUis.Length; i++)
        {
            npcHpUis[i].gameObject.SetActive(false);
        }
        // npcHpUis must have at least as many entries as ais, or indexing panel i throws.
        for (int i = 0; i < GameInstance.instance.ais.Count; i++)
        {
            AIScript ai = GameInstance.instance.ais[i];
            if (null != ai && ai.gameObject.activeSelf == true)
            {
                npcHpUis[i].gameObject.SetActive(true);
                // A visible AI with hp 0 or less keeps its panel shown, but its text and position
                // are not updated.
                if (ai.hp > 0)
                {
                    npcHpUis[i].hp.text = ai.hp.ToString();
                    npcHpUis[i].npcName.text = ai.AIName;
                    npcHpUis[i].bg.color = ai.randomColor;
                    npcHpUis[i].npcName.color = ai.randomColor;

                    npcHpUis[i].gameObject.transform.LookAt(Camera.main.transform);
                    npcHpUis[i].gameObject.transform.Rotate(Vector3.up, 180, Space.Self);
                    // Keeps the pitch and roll from the look-at and sets the yaw to zero.
                    npcHpUis[i].gameObject.transform.eulerAngles = new Vector3(npcHpUis[i].gameObject.transform.eulerAngles.x, 0, npcHpUis[i].gameObject.transform.eulerAngles.z);
                    // With originHp 100 and hp 1050, normalized is 950 / 1900 = 0.5, which gives
                    // xDelta -0.4 and yDelta 23.16; hp at or below originHp gives 0.
                    float normalized = Mathf.Clamp(ai.hp - GameInstance.instance.originHp, 0, int.MaxValue) / 1.0f / (2000 - GameInstance.instance.originHp);
                    npcHpUis[i].xDelta = Mathf.Lerp(0.18f, -0.98f, normalized);
                    npcHpUis[i].yDelta = Mathf.Lerp(10f, 36.32f, normalized);
                    npcHpUis[i].transform.position = ai.gameObject.transform.position + new Vector3(npcHpUis[i].xDelta, npcHpUis[i].yDelta, npcHpUis[i].zDelta);
                }
            }
        }
    }
}
