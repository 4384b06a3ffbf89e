/*
 * Swaps every listed renderer to transparentMat when a Player-tagged collider enters this trigger
 * while the linked building's Hp exceeds GameInstance.instance.currentHp. It puts the saved
 * materials back when a Player-tagged collider leaves.
 */
using UnityEngine;

public class HideBigBuildingScript : MonoBehaviour
{
    public BuildingScript buildingScript;
    
    public MeshRenderer[] meshrender;
    Material[] originMat;
    public Material transparentMat;

    // Start is called before the first frame update
    void Start()
    {
        //有多个的渲染，要记录所有的渲染到material数组中去
        originMat = new Material[meshrender.Length];
        for(int i = 0;i < meshrender.Length;i++)
        {
            // The materials are saved in the same order as meshrender, so exit can restore them
            // index by index.
            originMat[i] = meshrender[i].material;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag.Equals("Player"))
        {
            // The hp test runs only on enter; a player who grows while inside keeps the building
            // transparent until exit.
            if(buildingScript.Hp > GameInstance.instance.currentHp)
            {
                for(int i = 0; i < meshrender.Length; i++)
                {
                    meshrender[i].material = transparentMat;
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if(other.gameObject.tag.Equals("Player"))
        {
            // The restore runs on every Player exit, even if the materials were never swapped.
            for(int i = 0; i < meshrender.Length; i++)
            {
                meshrender[i].material = originMat[i];
            }
        }
    }
}
