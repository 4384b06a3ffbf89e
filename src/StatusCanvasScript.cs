/*
 * Shows a small health badge for each AI that is at least 40 units from the player. Every fixed
 * step, all badges are hidden first. Then each far AI shows the badge at the same index, with that
 * AI's color and hp. The badge drifts across the canvas in the AI's direction on the horizontal
 * plane and is clamped inside the canvas rect. If there is no player controller, all badges stay
 * hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusCanvasScript : MonoBehaviour
{
    public NpcHpUI_Far[] npcHpUI_Fars;

    private int xorigin;
    private int yorigin;
    /// <summary>
    /// The canvas's own RectTransform, used as the clamping bounds.
    /// </summary>
    private RectTransform r;

    // Start is called before the first frame update
    void Start()
    {
        r = GetComponent<RectTransform>();

        //获取屏幕中点
        xorigin = Screen.width / 2;
        yorigin = Screen.height / 2;
    }

    private void FixedUpdate()
    {
        // Distances are measured from the player, so without a player controller there is nothing
        // to place the badges against.
        if (null != GameInstance.instance.playerControllerScript)
        {
            for (int k = 0; k < npcHpUI_Fars.Length; k++)
            {//隐藏所有
                npcHpUI_Fars[k].gameObject.SetActive(false);
            }

            for (int i = 0; i < GameInstance.instance.ais.Count; i++)
            {
                //进行UI面板的检测，获取与玩家的距离，若超过一定距离就开启小血条
                if (Vector3.Distance(GameInstance.instance.ais[i].gameObject.transform.position, GameInstance.instance.playerControllerScript.gameObject.transform.position) >= 40f)
                {
                        //超过一定距离则 显示小血条
                        npcHpUI_Fars[i].gameObject.SetActive(true);
                        npcHpUI_Fars[i].img.color = GameInstance.instance.ais[i].randomColor;
                        npcHpUI_Fars[i].text.text = GameInstance.instance.ais[i].hp.ToString();

                        Vector3 normalDirection = (GameInstance.instance.ais[i].transform.position - GameInstance.instance.playerControllerScript.transform.position).normalized;
                        // Drops the world Y component, so world Z maps to screen up. An AI
                        // directly along +X gives (1, 0) and pushes the badge right.
                        Vector2 vector2 = new Vector2(normalDirection.x, normalDirection.z).normalized;

                        // Moves relative to the current position rather than setting it outright.
                        // At a fixedDeltaTime of 0.02, that is 20 units per step, so the badge
                        // slides until it hits the clamp at the edge.
                        Vector2 result = npcHpUI_Fars[i].rectTransform.anchoredPosition + (vector2 * 1000 * Time.fixedDeltaTime);//根据角度设置位置

                        // Treats anchoredPosition as measured from the canvas's lower-left corner
                        // and keeps the badge centre half its width inside. For example, a badge
                        // 100 wide at x = 20 is moved to 50.
                        if (result.x - (npcHpUI_Fars[i].rectTransform.rect.width / 2) < 0)//超出
                        {
                            result.x = (npcHpUI_Fars[i].rectTransform.rect.width / 2);
                        }
                        else if (result.x + (npcHpUI_Fars[i].rectTransform.rect.width / 2) > r.rect.width)//超出右边
                        {
                            result.x = r.rect.width - (npcHpUI_Fars[i].rectTransform.rect.width / 2);
                        }

                        // The same clamp on the vertical axis, using the badge's half height and
                        // the canvas height.
                        if (result.y - (npcHpUI_Fars[i].rectTransform.rect.height / 2) < 0)//超出
                        {
                            result.y = (npcHpUI_Fars[i].rectTransform.rect.height / 2);
                        }
                        else if (result.y + (npcHpUI_Fars[i].rectTransform.rect.height / 2) > r.rect.height)//超出上边
                        {
                            result.y = r.rect.height - (npcHpUI_Fars[i].rectTransform.rect.height / 2);
                        }


                        npcHpUI_Fars[i].rectTransform.anchoredPosition = result;
                }
                else
                {
                    //不超过一定距离则不显示小面板，只显示血条
                }
            }
        }
        else
        {
            for (int k = 0; k < npcHpUI_Fars.Length; k++)
            {//隐藏所有
                npcHpUI_Fars[k].gameObject.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

}
