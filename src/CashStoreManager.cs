/*
 * Runs the cash store: one-time packages, consumable gold and ad-reward items with cooldowns. A
 * purchase sets the main manager's buyingProcess, stores its index in currentTargetNum and calls
 * Purchaser 0.1 s later. The completion methods grant the goods and clear the flag. Ad items
 * record their cooldown in DataManager, show an ad through Admob1N1Manager, display a randomised
 * reward popup in adsComplete and grant it in hideAdsComplete. currentTargetNum is shared by
 * purchases and ads, so each flow reads whatever index was stored last.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A plant id and color id pair. An array of these is one package's contents, passed to
/// DataManager.AddPackage.
/// </summary>
[System.Serializable]
public class PackageSet
{
    public int plant_id;
    public int color_id;
}
public class CashStoreManager : MonoBehaviour
{
    public Purchaser _purchaser;
    public MyLittleTManager _myLittleM;
    public DataManager _dM;
    public GameObject cantMoreBuyBanner;
    public GameObject purchasedPopupObj;
    public Color activeTabColor;
    public Color deactiveTabColor;
    /// <summary>
    /// Gold per consumable product, indexed by the currentTargetNum that purchaseGold stored.
    /// </summary>
    public int[] cash_gold_amounts;
    public Text[] tabBtns;
    /// <summary>
    /// Parallel to tabBtns. Group 0 holds the packages, group 1 holds the items marked when package
    /// 3 or 4 is owned, and group 2 holds the ad slots whose timers are updated.
    /// </summary>
    public Transform[] tabGroupTrs;
    public Admob1N1Manager _admobM;
    public GameObject ads_reward_popup_obj;
    public Transform ads_reward_content_group_tr;
    /// <summary>
    /// Every entry is switched on by adsClosed after a store ad closes.
    /// </summary>
    public GameObject[] block_ads_btn_timers;
    public int currentTab;
    public bool waitingServerResponse;

    public PackageSet[] package_plants_00;
    public PackageSet[] package_plants_01;
    public PackageSet[] package_plants_02;
    public PackageSet[] package_plants_03;
    /// <summary>
    /// Next time each ad slot becomes available, one per child of tabGroupTrs[2] in the same order,
    /// reloaded from DataManager by refreshCashStore.
    /// </summary>
    private System.DateTime[] ads_next_times;//광고시간에 대한 텀 체크상자

    /// <summary>
    /// Refreshes ownership marks and ad cooldowns as soon as the store opens, before Update's first
    /// half-second tick.
    /// </summary>
    private void OnEnable()
    {
        refreshCashStore();
        if (ads_next_times == null)
            refreshCashStore();
        for (int i = 0; i < ads_next_times.Length; i++)
        {
            if (_dM.serverTime.Now > ads_next_times[i])//지났으면
            {
                // In each ad slot, child 2 is the ready button and child 3 is the countdown whose
                // first child holds the text.
                tabGroupTrs[2].GetChild(i).GetChild(2).gameObject.SetActive(true);
                tabGroupTrs[2].GetChild(i).GetChild(3).gameObject.SetActive(false);
            }
            else//지나지 않았으면
            {
                tabGroupTrs[2].GetChild(i).GetChild(2).gameObject.SetActive(false);
                tabGroupTrs[2].GetChild(i).GetChild(3).gameObject.SetActive(true);
                // The span is negative while the slot is still cooling down, so Abs gives the
                // remaining time; with the next time at 10:05:30 and now 10:03:10, the span is
                // −2:20 and the text reads "2 : 20".
                System.TimeSpan common = _dM.serverTime.Now - ads_next_times[i];
                tabGroupTrs[2].GetChild(i).GetChild(3).GetChild(0).GetComponent<Text>().text = Mathf.Abs(common.Minutes).ToString()+" : "+Mathf.Abs(common.Seconds).ToString();
            }
        }
    }

    float c_time;
    private void Update()
    {
        c_time += Time.deltaTime;
        // Repeats the OnEnable slot update every half second, so countdowns tick and slots unlock
        // while the store stays open.
        if (c_time > 0.5f)//enable에 죄면 구매때 새로고침을 안해서 계속 보여지는 경우가 있음.
        {
            c_time = 0f;
            if (ads_next_times == null)
                refreshCashStore();
            for (int i = 0; i < ads_next_times.Length; i++)
            {
                if (_dM.serverTime.Now > ads_next_times[i])//지났으면
                {
                    tabGroupTrs[2].GetChild(i).GetChild(2).gameObject.SetActive(true);
                    tabGroupTrs[2].GetChild(i).GetChild(3).gameObject.SetActive(false);
                }
                else//지나지 않았으면
                {
                    tabGroupTrs[2].GetChild(i).GetChild(2).gameObject.SetActive(false);
                    tabGroupTrs[2].GetChild(i).GetChild(3).gameObject.SetActive(true);
                    System.TimeSpan common = _dM.serverTime.Now - ads_next_times[i];
                    tabGroupTrs[2].GetChild(i).GetChild(3).GetChild(0).GetComponent<Text>().text = Mathf.Abs(common.Minutes).ToString()+" : "+Mathf.Abs(common.Seconds).ToString();
                }
            }

        }

    }
    /// <summary>
    /// Shows the owned overlay (child 3) on each package in tab 0 and marks tab 1 items 4 and 5
    /// when package 3 or 4 is owned. inapp_package_purchased needs at least as many entries as tab
    /// 0 has children.
    /// </summary>
    private void refreshCashStore()
    {
        for (int i = 0; i < tabGroupTrs[0].childCount; i++)
        {
            if (_dM.myPlayerData.inapp_package_purchased[i])
            {
                tabGroupTrs[0].GetChild(i).GetChild(3).gameObject.SetActive(true);
            }
            else
            {
                tabGroupTrs[0].GetChild(i).GetChild(3).gameObject.SetActive(false);
            }
        }
        if (_dM.myPlayerData.inapp_package_purchased[3] || _dM.myPlayerData.inapp_package_purchased[4])
        {
            tabGroupTrs[1].GetChild(4).GetChild(4).gameObject.SetActive(true);
            tabGroupTrs[1].GetChild(5).GetChild(4).gameObject.SetActive(true);
        }
        else
        {
            tabGroupTrs[1].GetChild(4).GetChild(4).gameObject.SetActive(false);
            tabGroupTrs[1].GetChild(5).GetChild(4).gameObject.SetActive(false);
        }
        // Reloads cooldowns here, so any SetAdsTime call must come before this refresh for its
        // slot to show a timer.
        ads_next_times = _dM.getAdsTimes();
    }
    private void OnDisable()
    {
        if (cantMoreBuyBanner.activeSelf)
            cantMoreBuyBanner.SetActive(false);
    }
    /// <summary>
    /// Repeating the current tab returns early with no sound. currentTab starts at 0, so the first
    /// showTab(0) does nothing.
    /// </summary>
    public void showTab(int targetNum)
    {
        if (currentTab == targetNum)
            return;
        currentTab = targetNum;
        for (int i = 0; i < tabBtns.Length; i++)
        {
            if (i == currentTab)
            {
                tabBtns[i].color = activeTabColor;
                tabGroupTrs[i].parent.parent.gameObject.SetActive(true);
            }
            else
            {
                tabBtns[i].color = deactiveTabColor;
                tabGroupTrs[i].parent.parent.gameObject.SetActive(false);
            }
        }
        _myLittleM.SoundPlay(SoundTarget.BtnSound);
    }

    public int currentTargetNum = 0;

    /// <summary>
    /// Ignores packages already owned and any request made while another purchase is in progress.
    /// </summary>
    public void purchasePackage(int m_target_num)
    {
        //----------------------------------구매완료되었는지?
        if (_dM.myPlayerData.inapp_package_purchased[m_target_num])//이미구입된거면 무시
        {
            return;
        }
        //----------------------------구매중마크 켜져 있으면 안되.
        if (_myLittleM.buyingProcess)
        {
            return;
        }
        _myLittleM.buyingProcess = true;
        currentTargetNum = m_target_num;
        // Purchaser is called 0.1 s later through purchasePackage2, which reads currentTargetNum
        // at that moment.
        Invoke("purchasePackage2", 0.1f);
    }
    void purchasePackage2()
    {
        _purchaser.BuyNonConsumable(currentTargetNum);
    }
    /// <summary>
    /// Checks ownership again, so a repeated completion for the same package grants nothing twice.
    /// </summary>
    public void purchasePackageComplete(int m_target_num)//normal은 이미 구입된건 구매불가능하게 마킹해놓은게 있음.
    {
        //구매될 수 없는 상태면 return
        if (_dM.myPlayerData.inapp_package_purchased[m_target_num])//이미구입된거면 무시
            return;
        //구매함 표시
        _dM.myPlayerData.inapp_package_purchased[m_target_num]= true;

        //상품지급
        if (m_target_num == 0)
        {
            _dM.AddPackage(package_plants_00);
        }
        else if (m_target_num == 1)
        {
            _dM.AddPackage(package_plants_01);
        }
        else if (m_target_num == 2)
        {
            _dM.AddPackage(package_plants_02);
        }
        else if (m_target_num == 3)
        {
            _dM.AddPackage(package_plants_03);
            // Package 3 adds 3,200,000 gold on top of the same plants that package 4 grants.
            _myLittleM.AddGold(3200000);
            
        }
        else if (m_target_num == 4)
        {
            _dM.AddPackage(package_plants_03);
        }
        //각종 알림상황 표시
        refreshCashStore();//상품리스트 정보 업데이트
        showPurchasedPopup();//구매완료팝업
        // Clears the busy flag and hides its panel, which lets the next purchase start.
        _myLittleM.buyingProcess = false;
        _myLittleM.buyingProcessPanel.SetActive(_myLittleM.buyingProcess);
    }

    /// <summary>
    /// Gold is consumable, so there is no ownership check; only the in-progress flag blocks
    /// repeats.
    /// </summary>
    public void purchaseGold(int targetNum)
    {
        if (_myLittleM.buyingProcess)
            return;
        _myLittleM.buyingProcess = true;
        currentTargetNum = targetNum;
        Invoke("purchaseGold2", 0.1f);
    }
    void purchaseGold2()
    {
        _purchaser.BuyConsumable(currentTargetNum);
    }

    public void purchaseGold_complete()
    {
        //보상지급
        _myLittleM.AddGold(cash_gold_amounts[currentTargetNum]);
        
        showPurchasedPopup();
        _myLittleM.buyingProcess = false;
        _myLittleM.buyingProcessPanel.SetActive(_myLittleM.buyingProcess);
    }
    public void showPurchasedPopup()
    {
        purchasedPopupObj.SetActive(true);
    }
    public void hidePurchasedPopup()
    {
        purchasedPopupObj.SetActive(false);
    }

    public int currentFoodNum = 0;
    public int currentHintNum = 0;
    /// <summary>
    /// The ad time is recorded and the slot refreshed before the ad plays, so the cooldown starts
    /// even if the ad never shows.
    /// </summary>
    public void showAds(int targetNum)
    {
        currentTargetNum = targetNum;
        //----시간 정보를 이제 입력했다. 이제 리롤.(리롤용 함수 호출시 시간정보 체킹하게 수정)
        _dM.SetAdsTime(currentTargetNum);
        refreshCashStore();//상점정보 갱신
        //-----------원 테이블형 광고 호출 방식
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            adsComplete(targetNum);
            return;
        }
        //-------------보상형 광고 호출로 변경
        _admobM.ShowRewardAd(targetNum);//넘버 보내고
    }
    /// <summary>
    /// Hides every reward panel and shows only the one at m_targetNum, so the index must be below
    /// the group's child count. Slots 0 and 1 show fixed content. Slots 2 and 3 pick a random food
    /// or hint to display.
    /// </summary>
    public void adsComplete(int m_targetNum)//광고 테이블에 세팅된것 온, 오프
    {//보상형 넷은 광고완료 후 들어오는 경로
        for (int i = 0; i < ads_reward_content_group_tr.childCount; i++)
        {//이미지넘버가 같은 것만 표시
            ads_reward_content_group_tr.GetChild(i).gameObject.SetActive(false);
        }
        ads_reward_content_group_tr.GetChild(m_targetNum).gameObject.SetActive(true);
        ads_reward_popup_obj.SetActive(true);
        //-----------------------써머리로 지불해줌.
        //-----------------------랜덤 재화 지급 아이템(금화, 지렁이, 음식) 
        if (m_targetNum == 0)
        {

        }
        else if (m_targetNum == 1)
        {

        }
        else if (m_targetNum == 2)//음식
        {
            // The integer Random.Range excludes its upper bound, so any food index from 0 to
            // Length−1 can be picked.
            currentFoodNum = Random.Range(0, _myLittleM.foodSprites.Length);//음식은 범위 잡아서 셋
            ads_reward_content_group_tr.GetChild(m_targetNum).GetChild(0).GetChild(0).GetComponent<Text>().text = _dM.foodInformData.foodInforms[currentFoodNum].name;
            ads_reward_content_group_tr.GetChild(m_targetNum).GetChild(2).GetChild(0).GetComponent<Image>().sprite = _myLittleM.foodSprites[currentFoodNum];
            ads_reward_content_group_tr.GetChild(m_targetNum).GetChild(2).GetChild(0).GetComponent<Image>().SetNativeSize();
        }
        else if (m_targetNum == 3)//hint
        {
            // Picks from 1 to Length−2; with 10 thumbnails, indices 1 to 8. The range comes from
            // animalThumbs, but the index is used in animalThumbs2 and the hints list.
            currentHintNum = Random.Range(1, _myLittleM.animalThumbs.Length - 1);
            ads_reward_content_group_tr.GetChild(m_targetNum).GetChild(0).GetComponent<Image>().sprite = _myLittleM.animalThumbs2[currentHintNum];
            ads_reward_content_group_tr.GetChild(m_targetNum).GetChild(0).GetComponent<Image>().SetNativeSize();
            ads_reward_content_group_tr.GetChild(m_targetNum).GetChild(1).GetComponent<Text>().text = _dM.uILanguageData.hints[currentHintNum];
        }
    }
    /// <summary>
    /// Grants the popup's reward when it is dismissed: slot 0 gives 4000 gold, slot 1 gives 2 worms
    /// and slot 2 gives the food picked in adsComplete. Slot 3 grants nothing beyond the hint it
    /// displayed.
    /// </summary>
    public void hideAdsComplete() // 검은막 터치하면 오는 테이블
    {
        //--------------실제 지급
        if (currentTargetNum == 0)
        {
            _myLittleM.AddGold(4000);
        }
        else if (currentTargetNum == 1)
        {
            _myLittleM.AddWorm(2);
        }
        else if (currentTargetNum == 2)
        {
            _myLittleM.addFood(currentFoodNum);
        }
        //----비활성---
        ads_reward_popup_obj.SetActive(false);
    }

    public void adsClosed()//광고 창 닫음.
    {
        for (int i = 0; i < block_ads_btn_timers.Length; i++)
        {
            block_ads_btn_timers[i].SetActive(true);
        }
    }
    public void adsCancel()//광고 확인 창 취소
    {
    }
}
