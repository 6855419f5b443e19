/*
 * Runs the in-game store: tab switching, buying plants, decorations and frames with gold, and
 * cycling a shop item's colour variant. Each purchase checks the player's gold in DataManager,
 * appends a record or fills a frame slot, deducts gold through MyLittleTManager, and then shows a
 * banner, counts an achievement and plays a sound. currentTab picks which tabGroupTrs entry
 * refreshTabList rebuilds, so showTab sets it before refreshing. A colour bought with an item is
 * whichever colour child is active in that item's shop entry, which changeColor cycles.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StoreManager : MonoBehaviour
{
    public MyLittleTManager _myLittleM;
    public DataManager _dM;
    public GameObject purchasedNoticeBanner;
    public GameObject notenoughMoneyAlertBanner;
    public GameObject cantMoreFrameBanner;
    public Color activeTabColor;
    public Color deactiveTabColor;

    /// <summary>
    /// tabBtns and tabGroupTrs are matched by index, so tabGroupTrs needs at least as many entries
    /// as tabBtns.
    /// </summary>
    public Text[] tabBtns;
    public Transform[] tabGroupTrs;
    public int[] decoPrices;
    public int[] framePrices;

    public int currentTab;
    public int currentTargetNum;


    private void Start()
    {
        
    }

    /// <summary>
    /// Hides any banner still showing so it is not already up the next time the store opens.
    /// </summary>
    private void OnDisable()
    {
        if(purchasedNoticeBanner.activeSelf)
        {
            purchasedNoticeBanner.SetActive(false);
        }

        if(notenoughMoneyAlertBanner.activeSelf)
        {
            notenoughMoneyAlertBanner.SetActive(false);
        }

        if(cantMoreFrameBanner.activeSelf)
        {
            cantMoreFrameBanner.SetActive(false);
        }
    }

    /// <summary>
    /// Each tab group's grandparent is the panel that is shown or hidden, so only the selected
    /// tab's panel stays active.
    /// </summary>
    public void showTab(int targetNum) 
    {
        currentTab = targetNum;
        refreshTabList();
        for (int i=0; i< tabBtns.Length; i++)
        {
            if(i == currentTab)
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

    /// <summary>
    /// Returns the index of the first active colour child under the item's first child. Plant
    /// indexes above 17 and tab-1 indexes above 1 skip the search and return 0, as does an item
    /// with no active colour. For example, with colour children [off, on, off], it returns 1.
    /// </summary>
    int getCurrentTargetColor(int targetNum, int tabGroupNum)
    {
        if (tabGroupNum==0 && targetNum > 17)
        {
            return 0;
        }
        else if (tabGroupNum == 1 && targetNum > 1)
        {
            return 0;
        }

        for (int i=0; i< tabGroupTrs[tabGroupNum].GetChild(targetNum).GetChild(0).childCount; i++ )
        {
            if(tabGroupTrs[tabGroupNum].GetChild(targetNum).GetChild(0).GetChild(i).gameObject.activeSelf)
            {
                return i;
            }
        }
        return 0;
    }

    public void purchaseDeco(int targetNum)
    {
        //보유금액 검사
        if (_dM.myPlayerData.gold >= decoPrices[targetNum])
        {
            // Colour is read from the deco tab group 1.
            int currentColor = getCurrentTargetColor(targetNum, 1);
            // Pre-increment gives the new deco the next sequence number and stores it, so a last
            // value of 5 becomes 6 for both.
            SavedDeco newDeco = new SavedDeco( ++_dM.myPlayerData.last_deco_seq ,targetNum, currentColor);
            _dM.myPlayerData.savedDecos.Add(newDeco);
            // Gold is deducted by passing the negative price to AddGold.
            _myLittleM.AddGold(-decoPrices[targetNum]);
            // Turning an active banner off before turning it on again makes it pass through a
            // fresh enable, because SetActive(true) on an object that is already active does
            // nothing.
            if(purchasedNoticeBanner.activeSelf)
            {
                purchasedNoticeBanner.SetActive(false);
            }
            purchasedNoticeBanner.SetActive(true);
            _myLittleM.addAchieve_cnt(AchieveTarget.BuyDeco);
            _myLittleM.SoundPlay(SoundTarget.Buy);

        }
        //잔액부족
        else
        {
            if(notenoughMoneyAlertBanner.activeSelf)
            {
                notenoughMoneyAlertBanner.SetActive(false);
            }
            notenoughMoneyAlertBanner.SetActive(true);
            _myLittleM.SoundPlay(SoundTarget.Fail);
        }
    }

    public void purchasePlant(int targetNum)
    {
        if (_dM.myPlayerData.gold >= _dM.plantInformData.plants[targetNum].price)
        {
            int currentColor = getCurrentTargetColor(targetNum, 0);
            // The plant keeps its size from the plant data and the server time at purchase as a
            // string.
            SavedPlant newPlant = new SavedPlant( ++_dM.myPlayerData.last_plant_seq ,targetNum, currentColor, _dM.plantInformData.plants[targetNum].size, _dM.serverTime.Now.ToString());
            _dM.myPlayerData.savedPlants.Add(newPlant);
            _myLittleM.AddGold(-_dM.plantInformData.plants[targetNum].price);
            if (purchasedNoticeBanner.activeSelf)
            {
                purchasedNoticeBanner.SetActive(false);
            }
            purchasedNoticeBanner.SetActive(true);
            // Plant indexes 0 to 17 count toward the regular plant achievement, and higher indexes
            // count toward the special one.
            if (targetNum < 18)
            {
                _myLittleM.addAchieve_cnt(AchieveTarget.BuyPlant);
            }
            else
            {
                _myLittleM.addAchieve_cnt(AchieveTarget.BuySpecial);
            }
            _myLittleM.SoundPlay(SoundTarget.Buy);

        }
        else
        {
            if (notenoughMoneyAlertBanner.activeSelf)
            {
                notenoughMoneyAlertBanner.SetActive(false);
            }
            notenoughMoneyAlertBanner.SetActive(true);
            _myLittleM.SoundPlay(SoundTarget.Fail);
        }
    }

    /// <summary>
    /// Moves the active colour to the next of the first three, wrapping to 0. With active index 0
    /// the result is 1, with 1 it is 2, and with 2 or above it is 0. If no child is active, index 0
    /// is chosen. The same index is mirrored on the item's preview at
    /// colorsTr.parent.parent.GetChild(0), which must have at least as many children.
    /// </summary>
    public void changeColor(Transform colorsTr)
    {
        int currentActive = 0;
        Transform targetOriginTr = colorsTr.parent.parent.GetChild(0);
        for (int i = 0; i < colorsTr.childCount; i++)
        {
            if(colorsTr.GetChild(i).gameObject.activeSelf)
            {
                if(i<2)
                {
                    currentActive = i + 1;
                }
                else
                {
                    currentActive = 0;
                }
                break;
            }
        }
        for (int i=0; i < colorsTr.childCount; i++)
        {
            if(i == currentActive)
            {
                colorsTr.GetChild(i).gameObject.SetActive(true);
                targetOriginTr.GetChild(i).gameObject.SetActive(true);
            }
            else
            {

                colorsTr.GetChild(i).gameObject.SetActive(false);
                targetOriginTr.GetChild(i).gameObject.SetActive(false);
            }
        }

        _myLittleM.SoundPlay(SoundTarget.BtnSound);
    }

    public void purchaseFrame(int targetNum)
    {
        // -1 means every frame slot is filled.
        int lastFrameIndex = _dM.getLastFrameIndex();
        if (lastFrameIndex == -1)
        {
            if (cantMoreFrameBanner.activeSelf)
            {
                cantMoreFrameBanner.SetActive(false);
            }
            cantMoreFrameBanner.SetActive(true);

        }
        else if (_dM.myPlayerData.gold >= framePrices[_dM.getLastFrameIndex()] )
        {
            _myLittleM.AddGold(-framePrices[_dM.getLastFrameIndex()]);
            // The chosen frame is written into the next free slot, and then the frame display and
            // state are reloaded.
            _dM.myPlayerData.myframes[lastFrameIndex] = targetNum;
            if (purchasedNoticeBanner.activeSelf)
            {
                purchasedNoticeBanner.SetActive(false);
            }
            purchasedNoticeBanner.SetActive(true);
            _myLittleM.loadFrameTarget(lastFrameIndex);
            _myLittleM.refreshFrameState();
            _myLittleM.addAchieve_cnt(AchieveTarget.BuyFrame);
            _myLittleM.SoundPlay(SoundTarget.Buy);
            // Refreshing updates the shown frame prices to the next slot's price, or to MAX.
            refreshTabList();
        }
        else
        {
            notenoughMoneyAlertBanner.SetActive(true);
            _myLittleM.SoundPlay(SoundTarget.Fail);
        }
    }

    public void refreshTabList()
    {
        Transform parentTr = tabGroupTrs[currentTab];
        if (currentTab == 0)
        {
            for (int i = 0; i < parentTr.childCount; i++)
            {

                // Child 7 starts hidden on each plant entry and is shown only when that entry's
                // condition is unmet. Entries 1 to 5 need 4 hearts on animals 1 to 5. Entries 6 to
                // 11 need 8 hearts on animals 6 to 11. Entries 12 to 16 need 12 hearts on animals
                // 1 to 5. Entry 17 depends on chunbongFlag.
                parentTr.GetChild(i).GetChild(7).gameObject.SetActive(false);
                // Plant data is indexed by child position, so the list needs at least as many
                // plants as there are entries.
                parentTr.GetChild(i).GetChild(1).GetComponent<Text>().text = _dM.plantInformData.plants[i].name_en;
                parentTr.GetChild(i).GetChild(2).GetComponent<Text>().text = _dM.plantInformData.plants[i].name_ko;
                parentTr.GetChild(i).GetChild(6).GetChild(0).GetComponent<Text>().text = _dM.plantInformData.plants[i].price.ToString() + " G";
                if ((i == 1 && _dM.myPlayerData.myAnimals[1].heart_cnt < 4)
                    || (i == 2 && _dM.myPlayerData.myAnimals[2].heart_cnt < 4)
                    || (i == 3 && _dM.myPlayerData.myAnimals[3].heart_cnt < 4)
                    || (i == 4 && _dM.myPlayerData.myAnimals[4].heart_cnt < 4)
                    || (i == 5 && _dM.myPlayerData.myAnimals[5].heart_cnt < 4)
                    || (i == 6 && _dM.myPlayerData.myAnimals[6].heart_cnt < 8)
                    || (i == 7 && _dM.myPlayerData.myAnimals[7].heart_cnt < 8)
                    || (i == 8 && _dM.myPlayerData.myAnimals[8].heart_cnt < 8)
                    || (i == 9 && _dM.myPlayerData.myAnimals[9].heart_cnt < 8)
                    || (i == 10 && _dM.myPlayerData.myAnimals[10].heart_cnt < 8)
                    || (i == 11 && _dM.myPlayerData.myAnimals[11].heart_cnt < 8)
                    || (i == 12 && _dM.myPlayerData.myAnimals[1].heart_cnt < 12)
                    || (i == 13 && _dM.myPlayerData.myAnimals[2].heart_cnt < 12)
                    || (i == 14 && _dM.myPlayerData.myAnimals[3].heart_cnt < 12)
                    || (i == 15 && _dM.myPlayerData.myAnimals[4].heart_cnt < 12)
                    || (i == 16 && _dM.myPlayerData.myAnimals[5].heart_cnt < 12)
                    || (i == 17 && !_dM.myPlayerData.chunbongFlag)
                    )
                {
                    parentTr.GetChild(i).GetChild(7).gameObject.SetActive(true);
                }
            }
        }
        else if (currentTab == 1)
        {
            // Owning package 3 or package 4 hides child 6 of the eleventh deco entry.
            if (_dM.myPlayerData.inapp_package_purchased[3] || _dM.myPlayerData.inapp_package_purchased[4])
            {
                parentTr.GetChild(10).GetChild(6).gameObject.SetActive(false);
            }
            else
            {
                parentTr.GetChild(10).GetChild(6).gameObject.SetActive(true);
            }
        }
        else if (currentTab == 2)
        {
            // Every frame entry shows the same price label, which is the next free slot's price or
            // MAX when all slots are filled.
            for (int i = 0; i < parentTr.childCount; i++)
            {
                int lastFrameIndex = _dM.getLastFrameIndex();

                if (lastFrameIndex == -1)
                {
                    parentTr.GetChild(i).GetChild(4).GetChild(0).GetComponent<Text>().text = "MAX";

                }
                else
                {
                    parentTr.GetChild(i).GetChild(4).GetChild(0).GetComponent<Text>().text = framePrices[lastFrameIndex].ToString() + " G";
                }
            }
        }
    }
}
