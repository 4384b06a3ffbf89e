using UnityEngine;

/// <summary>
/// Only holds prefab references assigned in the inspector; it creates nothing itself.
/// </summary>
public class PrefabManager : MonoBehaviour
{
    public GameObject addHpText;
    public GameObject aiPrefab;
    public GameObject selectTuoluoPrefab;
    public GameObject diamondPrefab;




    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
