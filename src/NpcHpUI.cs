using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The over-head hp label of one AI. ControlNpcHpUI fills and places it.
/// </summary>
public class NpcHpUI : MonoBehaviour
{
    public Text hp;
    public Text npcName;
    public Image bg;
    public float xDelta;
    public float yDelta;
    public float zDelta;
}
