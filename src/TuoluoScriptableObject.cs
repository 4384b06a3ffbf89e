/*
 * Stores one tuoluo's shop entry as an asset: name, ownership, price and sprite. Reset, also
 * offered as the "ResetValue" context menu, leaves only the tuoluo named "b1" obtained.
 */
using UnityEngine;

//陀螺scriptableObject(创建一个资产，继承自object)
[CreateAssetMenu(fileName = "TuoluoItem", menuName = "创建陀螺")]
public class TuoluoScriptableObject : ScriptableObject
{
    public string tuoluoName;
    public bool isObtained;
    public int price;
    public Sprite img;

    [ContextMenu("ResetValue")]
    public void Reset()
    {
        // The empty check runs first so a missing name just counts as not obtained.
        if (!string.IsNullOrEmpty(tuoluoName) && tuoluoName.Equals("b1"))
        {
            isObtained = true;
        }
        else
        {
            isObtained = false;
        }
    }
}
