/*
 * Drives a step-by-step tutorial. Its position is guide_state, which also indexes guideBtns, the
 * highlight button for each step. guideAction runs the action for a tapped step and hides its
 * button, and nextGuide, often delayed through Invoke, advances the state and shows the next
 * button with placement that depends on the step. Some steps wait for outside calls instead:
 * weedsMinus counts cut weeds, GetedFood follows collecting food, and fishingEnd is called when
 * the fishing session quits in guide mode. guideEnd sets the achievement button's look and
 * deactivates this object.
 */
using UnityEngine;

public class GuideManager : MonoBehaviour
{
    public MyLittleTManager _mylittleTM;
    public Transform guideWeedsP;
    /// <summary>
    /// Guide weeds still to be cut; weedsMinus moves the tutorial on when this reaches zero.
    /// </summary>
    int remain_weeds_cnt = 9;
    public int guide_state; //0:watering, 1:watering all, 2:removing plant 4: go fishing 6:open food  7:feed food 8: open achieve 9: get reward

    public GameObject[] guideBtns;
    public GameObject catwishfishingObj;
    public GameObject catwishfoodObj;
    public GameObject fishingEndObj;
    public GameObject welcomeNewUser;
    public FoodProp guideFood;
    public AchieveInform guideAchieveInform;

    public void InitGuide()
    {
        for (int i = 0; i < guideBtns.Length; i++)
        {
            guideBtns[i].SetActive(false);
        }

        guide_state = 0;
        remain_weeds_cnt = 9;

        // Buttons 0, 1, 3, 4, 8 and 9 are placed here. Buttons 5, 6 and 7 are placed when their
        // steps begin, so guideBtns needs at least ten entries.
        guideBtns[0].transform.position = _mylittleTM.TopLeftBtns.transform.GetChild(0).position;
        // Converts the world position of the plant at index 4 to screen space for the overlay
        // button.
        guideBtns[1].transform.position = Camera.main.WorldToScreenPoint(_mylittleTM._plantM.loadedPlant[4].transform.position);
        guideBtns[3].transform.position = _mylittleTM.TopLeftBtns.transform.GetChild(1).position;
        guideBtns[4].transform.position = Camera.main.WorldToScreenPoint(_mylittleTM._fishingM.playFishingBtn.transform.position);
        guideBtns[8].transform.position = _mylittleTM.achieveBtn.transform.position;
        guideBtns[9].transform.position = _mylittleTM.achieveGroupTr.GetChild(0).GetChild(3).GetChild(0).position;

        catwishfishingObj.SetActive(false);
        fishingEndObj.SetActive(false);

        welcomeNewUser.SetActive(true);
    }

    public void hideWelcome()
    {
        welcomeNewUser.SetActive(false);
        guideBtns[0].SetActive(true);
    }

    public void guideAction(int targetNum)
    {
        if (targetNum == 0)
        {
            // Each branch hides the current step's button before it acts.
            guideBtns[guide_state].SetActive(false);
            Invoke("nextGuide", 0.36f);
            _mylittleTM.WateringModeActive();
        }
        else if (targetNum == 1)
        {
            guideBtns[guide_state].SetActive(false);
            // The longer delay gives the watering of all plants time to play before the next step
            // appears.
            Invoke("nextGuide", 3.6f);
            _mylittleTM.WateringAllPlant();
        }
        else if (targetNum == 3)
        {
            // No nextGuide here: the step advances from weedsMinus once every weed is cut.
            guideBtns[guide_state].SetActive(false);
            _mylittleTM.SickleModeActive();
        }
        else if (targetNum == 4)
        {
            guideBtns[guide_state].SetActive(false);
            catwishfishingObj.SetActive(false);
            _mylittleTM._fishingM.fishingStart();
            // Hides this object's Image while fishing; fishingEnd enables it again.
            GetComponent<UnityEngine.UI.Image>().enabled = false;
        }
        else if (targetNum == 5)
        {
            guideBtns[guide_state].SetActive(false);
            _mylittleTM.guideSelectCat();
            Invoke("nextGuide", 0.67f);
        }
        else if (targetNum == 6)
        {
            guideBtns[guide_state].SetActive(false);
            catwishfoodObj.SetActive(false);
            _mylittleTM._eventM.showFoodPanel();
            Invoke("nextGuide", 0.67f);
        }
        else if (targetNum == 7)
        {
            guideBtns[guide_state].SetActive(false);
            _mylittleTM._eventM.feedGuide();
            // feedEnd later sets guide_state directly to 8, after the feeding has played for 3.67
            // seconds.
            Invoke("feedEnd", 3.67f);
        }
        else if (targetNum == 8)
        {
            guideBtns[guide_state].SetActive(false);
            Invoke("nextGuide", 0.63f);
            fishingEndObj.SetActive(false);
            _mylittleTM.showAchievePanel();
        }
        else if (targetNum == 9)
        {
            guideBtns[guide_state].SetActive(false);
            _mylittleTM.getReward(0);
            // Final step: claims reward 0 and closes the guide.
            guideEnd();
        }
        // Plays the button sound for any targetNum, including values that no branch handles.
        _mylittleTM.SoundPlay(SoundTarget.BtnSound);
    }

    public void GetedFood()
    {
        guideBtns[guide_state].SetActive(false);
        Invoke("nextGuide", 2.67f);
        // The weeds appear at 2.3 seconds, just before nextGuide shows the next button at 2.67
        // seconds.
        Invoke("CreateGuideWeeds", 2.3f);
    }

    public void fishingEnd()
    {
        Invoke("fishingEndDelay", 1f);
        GetComponent<UnityEngine.UI.Image>().enabled = true;
    }

    void fishingEndDelay()
    {
        // Sets the step directly instead of using nextGuide, resuming at 5 after the fishing
        // steps.
        guide_state = 5;
        guideBtns[guide_state].SetActive(true);
        guideBtns[guide_state].transform.position = Camera.main.WorldToScreenPoint(_mylittleTM.animalGroupTr.GetChild(0).GetChild(0).position);
        catwishfoodObj.SetActive(true);
    }

    public void feedEnd()
    {
        guide_state = 8;
        guideBtns[guide_state].SetActive(true);
        // Grants achievement 0 and shows the achievement button's second child instead of its
        // first.
        _mylittleTM._dM.addAchieve(0);
        _mylittleTM.achieveBtn.transform.GetChild(0).gameObject.SetActive(false);
        _mylittleTM.achieveBtn.transform.GetChild(1).gameObject.SetActive(true);
        fishingEndObj.SetActive(true);
    }

    void nextGuide()
    {
        // Advances one step and shows its button; the branches below adjust particular steps.
        guide_state++;
        guideBtns[guide_state].SetActive(true);

        if (guide_state == 2)
        {
            //food
            guideFood.gameObject.SetActive(true);
            guideFood.InitFoodForGuide(_mylittleTM._dM.foodInformData.foodInforms[1]);
            // At step 2 the button is hidden again and shown 0.5 seconds later by
            // delayActiveGuideBtn, after the guide food has appeared.
            guideBtns[guide_state].SetActive(false);
            Invoke("delayActiveGuideBtn", 0.5f);
        }
        else if (guide_state == 4)
        {
            catwishfishingObj.SetActive(true);
            _mylittleTM._fishingM.showFishingPlayBtn();
        }
        else if (guide_state == 6)
        {
            // Shifts the step 6 button by (-2, -2, 0) from wherever it currently sits.
            guideBtns[guide_state].transform.position = guideBtns[guide_state].transform.position + new Vector3(-2f, -2f, 0f);
        }
        else if (guide_state == 7)
        {
            guideBtns[guide_state].transform.position = _mylittleTM._eventM.foodListGroupTr.GetChild(0).position;
        }
    }

    void delayActiveGuideBtn()
    {
        guideBtns[guide_state].SetActive(true);
    }

    void CreateGuideWeeds()
    {
        guideWeedsP.gameObject.SetActive(true);
    }

    public void weedsMinus()
    {
        remain_weeds_cnt--;
        // Reaching zero sets the step to 3, so the delayed nextGuide moves on to 4, the fishing
        // step.
        if (remain_weeds_cnt <= 0)
        {
            guide_state = 3;
            guideBtns[guide_state].SetActive(false);
            _mylittleTM.SickleModeDeactive();
            Invoke("nextGuide", 0.36f);
        }
    }

    public void guideEnd()
    {
        // checkAchieveGetReward decides the button's look: true shows child 1 and false shows
        // child 0.
        if (_mylittleTM._dM.checkAchieveGetReward())
        {
            _mylittleTM.achieveBtn.transform.GetChild(0).gameObject.SetActive(false);
            _mylittleTM.achieveBtn.transform.GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            _mylittleTM.achieveBtn.transform.GetChild(0).gameObject.SetActive(true);
            _mylittleTM.achieveBtn.transform.GetChild(1).gameObject.SetActive(false);
        }

        _mylittleTM.guideEnd();
        _mylittleTM.refreshAchieveUI();
        gameObject.SetActive(false);
    }
}
