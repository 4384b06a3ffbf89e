/*
 * One entry in the item selection list, bound to a single tuoluoScriptableObject that the panel
 * assigns before Start runs. Start fills in the icon and price, subscribes the toggle, and chooses
 * which of the in-use marker, equip button, buy button and ad-unlock button to show, based on
 * ownership and the currently selected name in GameStatus. Turning the toggle on asks the player
 * controller to try equipping the item. Equip records the selection and rebuilds the whole panel.
 * Buy spends gold to unlock the item. OnDestroy clears every listener the entry added.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectTuoluoItem : MonoBehaviour
{
    [HideInInspector]
    public TuoluoScriptableObject tuoluoScriptableObject;
    public Toggle toggle;
    public Image icon;
    public GameObject inUse;//正在使用
    public Button equipButton;
    public Button buyButton;
    public Button unLockWithAds;
    public Text priceText;
    // Start is called before the first frame update
    void Start()
    {
        icon.sprite = tuoluoScriptableObject.img;
        priceText.text = tuoluoScriptableObject.price.ToString();
        // Subscribed in Start, so setting isOn before Start runs does not trigger an equip
        // attempt.
        toggle.onValueChanged.AddListener(OnCheckValueChanged);

        // Both tests are needed: a selected name that is not obtained falls through to the else
        // branch and shows the buy options.
        if (GameStatus.instance.selectedTuoluoName.Equals(tuoluoScriptableObject.tuoluoName) && tuoluoScriptableObject.isObtained)//已经获得且正在使用的话
        {
            inUse.SetActive(true);
            buyButton.gameObject.SetActive(false);
            equipButton.gameObject.SetActive(false);
            unLockWithAds.gameObject.SetActive(false);
        }
        else//未拥有或未使用
        {
            inUse.SetActive(false);
            if (tuoluoScriptableObject.isObtained)//是否是已经拥有的
            {//已拥有的，只能装备，不能购买
                equipButton.gameObject.SetActive(true);
                buyButton.gameObject.SetActive(false);
                unLockWithAds.gameObject.SetActive(false);
                // The equip handler is attached only in this branch, so the button has no click
                // behaviour for unowned items.
                equipButton.onClick.AddListener(Equip);
            }
            else
            {//未拥有，只能购买，不能装备
                equipButton.gameObject.SetActive(false);
                buyButton.gameObject.SetActive(true);
                // Unowned items offer two paths: paying gold through Buy, or unlocking through an
                // ad via BuyWithAds.
                unLockWithAds.gameObject.SetActive(true);
                buyButton.onClick.AddListener(Buy);
                unLockWithAds.onClick.AddListener(BuyWithAds);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 鼠标点击事件相应
    /// </summary>
    /// <param name="flag"></param>
    public void OnCheckValueChanged(bool flag)
    {
        // Reacts only when the toggle switches on; switching off when another toggle in the group
        // takes over does nothing.
        if (flag)
        {
            GameStatus.instance.audioManager.PlayAudio("openGameType");
            GameInstance.instance.playerControllerScript.TryToEquipTuoluo(tuoluoScriptableObject.tuoluoName);   
        }
    }

    /// <summary>
    /// 观看广告解鎖
    /// </summary>
    public void BuyWithAds()
    {
        //解锁这个道具，直接弹出广告，观看后即可解锁
        AdsManager.instance.OpenAdsForBuyTuoluo(tuoluoScriptableObject.tuoluoName);

    }

    //装备
    public void Equip()
    {
        GameStatus.instance.audioManager.PlayAudio("getItem");
        GameStatus.instance.ChangeSelectTuoluoName(tuoluoScriptableObject.tuoluoName);
        // Rebuilding destroys this entry along with the others. Unity defers Destroy to the end of
        // the frame, so the next line still runs on this object.
        GameStatus.instance.selectTuoluoPannel.InitSelectTuoluoPannel();
        GameStatus.instance.selectTuoluoPannel.selectedSkin.sprite = tuoluoScriptableObject.img;
    }

    //购买道具
    public void Buy()
    {
        // Uses >=, so exact change works: with gold 100 and price 100, the purchase goes through
        // and leaves 0.
        if (GameStatus.instance.gold >= tuoluoScriptableObject.price)
        {
            GameStatus.instance.audioManager.PlayAudio("getStar");
            // The price is passed as a negative amount, so AddGold subtracts it.
            GameStatus.instance.AddGold(-tuoluoScriptableObject.price);
            GameStatus.instance.ActiveTuoluo(tuoluoScriptableObject.tuoluoName);
        }
        else
        {
            GameStatus.instance.audioManager.PlayAudio("openGameType");
            GameStatus.instance.ShowAlert("金币不足");
        }
    }

    private void OnDestroy()
    {
        // Removes the listeners added in Start, plus any others on these components.
        toggle.onValueChanged.RemoveAllListeners();
        equipButton.onClick.RemoveAllListeners();
        buyButton.onClick.RemoveAllListeners();
        unLockWithAds.onClick.RemoveAllListeners();
    }

}
