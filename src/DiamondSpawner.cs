/*
 * Scatters diamonds at random points inside this object's box collider bounds and spawns a new
 * batch only when every diamond is gone. Each diamond gets this spawner as its father, so its
 * OnDestroy removes it from the diamonds list.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiamondSpawner : MonoBehaviour
{
    public GameObject diamondPrefab;
    private BoxCollider box;
    [HideInInspector]
    public List<GameObject> diamonds = new List<GameObject>();
    public int minCount = 5;
    public int maxCount = 10;

    // Start is called before the first frame update
    void Start()
    {
        box = GetComponent<BoxCollider>();
        Spawn();
        // The first check runs after a random whole 1 to 9 seconds, then every 2 seconds.
        InvokeRepeating("CheckDiamondCount", Random.Range(1, 10), 2f);
    }


    // Update is called once per frame
    void Update()
    {

    }

    public void Spawn()
    {
        // The int overload excludes maxCount, so the defaults spawn 5 to 9 diamonds.
        int count = Random.Range(minCount, maxCount);
        Vector3 min = box.bounds.min;
        Vector3 max = box.bounds.max;
        for (int i = 0; i < count; i++)
        {
            GameObject diamond = GameObject.Instantiate(diamondPrefab);
            diamond.transform.position = new Vector3(Random.Range(min.x, max.x), Random.Range(min.y, max.y), Random.Range(min.z, max.z));
            diamond.GetComponent<DiamondSript>().father = this;
            diamonds.Add(diamond);
        }
    }

    public void CheckDiamondCount()
    {
        if (diamonds.Count == 0)
        {
            Spawn();
        }
    }
}
