using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The edge marker of one distant AI. StatusCanvasScript fills and places it.
/// </summary>
public class NpcHpUI_Far : MonoBehaviour
{
    public Image img;
    public Text text;
    public RectTransform rectTransform;
}
