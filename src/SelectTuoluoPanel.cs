/*
 * Builds the item selection grid and opens or closes the window. InitSelectTuoluoPannel clears the
 * container, then creates one SelectTuoluoItem per entry of GameStatus.instance.tuoluos, up to 9
 * times page. Every entry joins the container's ToggleGroup, so at most one can be on at a time.
 * Show opens the window and moves the camera closer. Hide saves the selected name, closes the
 * window, moves the camera back and tells the player controller to change.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectTuoluoPanel : MonoBehaviour
{
    [Header("窗口动画控制器")]
    public Animator animator;

    [HideInInspector]
    public int page = 1;

    [Header("当前使用驼佬的稍图")]
    public Image selectedSkin;

    [Header("容纳 驼佬选择items的 容器")]
    public Transform selectedTuoluoItemContainer;

    private ToggleGroup toggleGroup;
    public GameObject selectedTuoluoItemPrefab;
    // Start is called before the first frame update
    void Start()
    {
        // Must be fetched before the first InitSelectTuoluoPannel, because every created item
        // joins this group.
        toggleGroup = selectedTuoluoItemContainer.gameObject.GetComponent<ToggleGroup>();
        InitSelectTuoluoPannel();
    }

    /// <summary>
    /// 刷新下驼佬选择页面
    /// </summary>
    public void InitSelectTuoluoPannel()
    {
        //销毁容器以内的所有对象
        for (int k = 0; k < selectedTuoluoItemContainer.childCount; k++)
        {
            // Destroy is deferred to the end of the frame, so childCount stays stable during this
            // loop and new items are added after the old ones.
            Destroy(selectedTuoluoItemContainer.GetChild(k).gameObject);
        }

        // Rebuilds everything from index 0 each time. For example, page 1 creates indices 0 to 8,
        // and page 2 creates 0 to 17.
        for (int i = 0; i < 9 * page; i++)
        {
            TuoluoScriptableObject tuoluo = GameStatus.instance.tuoluos[i];

            //生成类型
            GameObject typeObject = Object.Instantiate(selectedTuoluoItemPrefab, selectedTuoluoItemContainer);//把对象改成类型对象
            SelectTuoluoItem selectTuoluoItem = typeObject.GetComponent<SelectTuoluoItem>();
            selectTuoluoItem.toggle.group = toggleGroup;
            // Set right after Instantiate, before the item's Start runs, which reads it.
            selectTuoluoItem.tuoluoScriptableObject = tuoluo;

            if (GameStatus.instance.selectedTuoluoName.Equals(tuoluo.tuoluoName) && tuoluo.isObtained)//如果当前正选中的是这个驼佬，而且 这个驼佬已经拥有，那在菜单中应选中这个
            {
                // The item's onValueChanged listener is added later in its Start, so this does not
                // call TryToEquipTuoluo.
                selectTuoluoItem.toggle.isOn = true;
                selectedSkin.sprite = tuoluo.img;
            }
            else
            {
                selectTuoluoItem.toggle.isOn = false;
            }
        }
        
    }


    // Update is called once per frame
    void Update()
    {

    }

    public void Show()
    {
        GameStatus.instance.audioManager.PlayAudio("openGameType");
        animator.SetBool("isOpen", true);
        Director.instance.NearToTuoluo();
    }
    public void Hide()
    {
        // The name is saved before the player controller is told to change.
        GameStatus.instance.saveLoad.SaveSelectedTuoluoName();
        GameStatus.instance.audioManager.PlayAudio("backSound");
        animator.SetBool("isOpen", false);
        Director.instance.FarFromTuoluo();
        GameInstance.instance.playerControllerScript.ChangeTuoLuo();
    }
}
