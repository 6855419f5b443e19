/*
 * Runs the player's interactions with animals: a scrolling replay of past events, a two-page talk
 * panel, feeding with outcome reactions and delayed gold, and heart-gated story events.
 * checkAnimalEvent fills animalEventOpen. startEventDialog reads that array, records the present,
 * saves, and brings the animal forward, and 1.5 s later DialogStart queues the event's dialogs.
 * DisplayNextSentence then dequeues one line per button press, typed out by TypeSentence, and
 * EndDialog restores the scene and opens the statue or ending panels. currentAnimalNum and
 * currentPresentNum carry the selection from food picking into feedYes, and from event start
 * through to the reward panels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class EventManager : MonoBehaviour
{
    public MyLittleTManager _myLittleT;
    public DataManager _dM;

    public GameObject pastEventPanel;
    public GameObject talkPanel;
    public GameObject talkNextBtn;
    public GameObject talkPrevBtn;

    public GameObject foodPanel;
    public GameObject feedFoodPanel;

    public GameObject goldEmotion;
    public GameObject goodEmotion;
    public GameObject badEmotion;
    public GameObject nothingEmotion;

    public GameObject eventDialogPanel;
    public GameObject eventDialogNextBtn;
    public GameObject getStatuePanel;
    public GameObject getEndingDecoPanel;
    public GameObject eventDialogDarkCutton;

    public GameObject pastEventTextPrefab;
    public GameObject pastEventImgPrefab;
    public ScrollRect pastEventScrollRect;
    public RectTransform pastEventGroupTr;

    public Transform foodListGroupTr;


    public Text pastEventSubject;
    public Text talkText;
    public Text eventDialogText;
    public Text eventDialogNextText;

    public Image talkerImg;
    public Image eventDialogImg;
    public Image eventDialogPresentImg;
    public Sprite[] eventShowingImgs;

    /// <summary>
    /// Per animal number: -1 means no event is ready, 0 to 2 is the next present whose heart
    /// threshold is met, and 4 in slot 1 marks the ending event.
    /// </summary>
    public int[] animalEventOpen;

    public int[] talkRange;

    /// <summary>
    /// Index into talkInforms for the open talk. currentTalkPage is only ever 0 or 1.
    /// </summary>
    public int currentTalkNum;
    public int currentTalkPage;
    /// <summary>
    /// Holds the food index while feeding, or the present slot (4 for the ending) during an event.
    /// </summary>
    public int currentPresentNum;
    /// <summary>
    /// Animal numbers are 1-based, so an animal's transform is animalGroupTr child currentAnimalNum
    /// - 1.
    /// </summary>
    public int currentAnimalNum;

    /// <summary>
    /// Created on first use in DialogStart and cleared for each later event.
    /// </summary>
    private Queue<Dialog> event_dialogs;
    private EventInform currentEventInform;
    IEnumerator textCoroutine;
    IEnumerator imageCoroutine;

    /// <summary>
    /// Original z of the animal moved to -150 during an event; EndDialog puts it back.
    /// </summary>
    private float animaltempPosz;


    // Start is called before the first frame update
    void Start()
    {
        

    }

    /// <summary>
    /// targetNum packs the animal into the tens digit and the present into the ones digit, so 23
    /// looks up animal 2, present 3. The first loop only measures height; the second must use the
    /// same spacing to place the items.
    /// </summary>
    public void showPastEventPopup(int targetNum)
    {
        float posz = 0.0f;
        EventInform targetEvent = _dM.findEventInform(targetNum / 10, targetNum % 10);

        pastEventPanel.SetActive(true);

        for (int i = 0; i < targetEvent.dialogs.Count; i++)
        {
            // Each dialog takes 50 units per line plus 50, with 300 more when it shows an image.
            // "a\nb" with an image costs 300 + 150 = 450.
            int lineCount = targetEvent.dialogs[i].contents.Split('\n').Length; 
            if (targetEvent.dialogs[i].showImage > 0)
            {
                posz -= 300.0f;
            }
            posz -= lineCount * 50 + 50;
        }

        // That single dialog gives posz -450 and a content height of 613 after the 163 padding.
        pastEventGroupTr.sizeDelta = new Vector2(703.6f, Mathf.Abs(posz) + 163);
        // Reset so the second pass lays items out from the top down.
        posz = 0.0f;

        for (int i = 0; i < targetEvent.dialogs.Count; i++)
        {
            string msg = targetEvent.dialogs[i].contents;
            int lineCount = msg.Split('\n').Length;

            if (targetEvent.dialogs[i].showImage > 0)
            {
                GameObject pastEventImg = Instantiate(pastEventImgPrefab, pastEventGroupTr);
                pastEventImg.GetComponent<RectTransform>().localPosition = new Vector3(0, posz, 0);
                pastEventImg.GetComponent<Image>().sprite = eventShowingImgs[targetEvent.dialogs[i].showImage];
                posz -= 300.0f;
            }

            

            GameObject pastEventText = Instantiate(pastEventTextPrefab, pastEventGroupTr);
            pastEventText.GetComponent<Text>().text = msg;
            pastEventText.GetComponent<RectTransform>().localPosition = new Vector3(0, posz, 0);
            posz -= lineCount * 50 + 50;
        }
        pastEventSubject.text = targetEvent.present_name;
        // A ScrollRect value of 1 is the top, so the popup opens at the first line.
        pastEventScrollRect.verticalNormalizedPosition = 1.0f;
    }

    public void hidePastEventPopup()
    {
        // Clears the items built by showPastEventPopup, so the next popup starts empty.
        for (int i = pastEventGroupTr.childCount - 1; i >= 0; i--)
        {
            Destroy(pastEventGroupTr.GetChild(i).gameObject);
        }

        pastEventPanel.SetActive(false);
    }

    public void showTalkPanel()
    {
        int targetAnimal = _myLittleT.selectedAnimal;

        // getTalkNum picks the talk entry for the selected animal. Only pages 0 and 1 of it are
        // ever shown.
        currentTalkNum = _dM.getTalkNum(targetAnimal);

        string[] talks = _dM.talkInformData.talkInforms[currentTalkNum].talks;

        currentTalkPage = 0;
        talkText.text = talks[0];
        talkNextBtn.SetActive(false);
        talkPrevBtn.SetActive(false);

        talkText.text = talks[0];
        talkerImg.sprite = _myLittleT.animalThumbs[targetAnimal];
        talkerImg.SetNativeSize();

        // The next button appears only when a second page exists.
        if (talks.Length > 1)
            talkNextBtn.SetActive(true);

        talkPanel.SetActive(true);
        _myLittleT.animalEventUIObj.SetActive(false);

        _myLittleT.addAchieve_cnt(AchieveTarget.Talking);
        _myLittleT.addAchieve_cnt(AchieveTarget.TalkingTarget, targetAnimal);

        _myLittleT.SoundPlay(SoundTarget.Talk);
    }

    public void hideTalkPanel()
    {
        talkPanel.SetActive(false);
    }

    public void talkNext()
    {
        // On page 1, pressing next closes the panel. currentTalkPage is still set to 1 after
        // hiding, but showTalkPanel resets it to 0.
        if (currentTalkPage == 1)
        {
            hideTalkPanel();
            return;
        }

        string[] talks = _dM.talkInformData.talkInforms[currentTalkNum].talks;

        if (talks.Length > 1)
        {
            talkText.text = talks[1];
            talkNextBtn.SetActive(false);
            talkPrevBtn.SetActive(true);
        }
        else
        {
            hideTalkPanel();
        }

        currentTalkPage = 1;
    }

    public void talkPrev()
    {
        string[] talks = _dM.talkInformData.talkInforms[currentTalkNum].talks;

        if (talks.Length > 1)
        {
            talkText.text = talks[0];
            talkNextBtn.SetActive(true);
            talkPrevBtn.SetActive(false);
        }
        else
        {
            hideTalkPanel();
        }

        currentTalkPage = 0;
    }

    public void showFoodPanel()
    {
        // Raises _panZoom.fixCamFlag while the food panel is open; hideFoodPanel clears it.
        _myLittleT._panZoom.fixCamFlag = true;
        foodPanel.SetActive(true);
        refreshFooDList();
        _myLittleT.animalEventUIObj.SetActive(false);

        _myLittleT.SoundPlay(SoundTarget.Eat);
    }

    public void hideFoodPanel()
    {
        _myLittleT._panZoom.fixCamFlag = false;
        foodPanel.SetActive(false);
    }

    /// <summary>
    /// Packs owned foods into the first slots. Step i hides slot i and, if food i is owned, fills
    /// slot showCnt. Because showCnt never exceeds i, a filled slot is not hidden later. Counts
    /// [0,2,0,5] fill slot 0 with food 1 and slot 1 with food 3, and leave slots 2 and 3 hidden.
    /// foodCnt needs at least as many entries as there are slots.
    /// </summary>
    public void refreshFooDList()
    {
        int[] foodCnt = _dM.myPlayerData.myFoodCnt;
        currentAnimalNum = _myLittleT.selectedAnimal;


        int showCnt = 0;

        for (int i = 0; i < foodListGroupTr.childCount; i++)
        {
            foodListGroupTr.GetChild(i).GetChild(0).gameObject.SetActive(false);
            if (foodCnt[i] > 0)
            {
                FoodInform thisFood = _dM.foodInformData.foodInforms[i];
                foodListGroupTr.GetChild(showCnt).GetChild(0).gameObject.SetActive(true);
                // The slot's name stores the food index, which selectFood parses back with
                // Convert.ToInt32.
                foodListGroupTr.GetChild(showCnt).GetChild(0).name = i.ToString();
                foodListGroupTr.GetChild(showCnt).GetChild(0).GetChild(0).GetComponent<Image>().sprite = _myLittleT.foodSprites[i];
                foodListGroupTr.GetChild(showCnt).GetChild(0).GetChild(0).GetComponent<Image>().SetNativeSize();
                // The heart sprite is picked by the food's strength value.
                foodListGroupTr.GetChild(showCnt).GetChild(0).GetChild(2).GetComponent<Image>().sprite = _myLittleT.heartSprites[thisFood.strength];
                foodListGroupTr.GetChild(showCnt).GetChild(0).GetChild(3).GetComponent<Text>().text = thisFood.name;
                foodListGroupTr.GetChild(showCnt).GetChild(0).GetChild(4).GetComponent<Text>().text = foodCnt[i].ToString();
                showCnt += 1;
            }
        }

        // Child 4 is shown when at least one food is listed, and child 5 when none is.
        if (showCnt == 0)
        {
            foodPanel.transform.GetChild(4).gameObject.SetActive(false);
            foodPanel.transform.GetChild(5).gameObject.SetActive(true);
        }
        else
        {
            foodPanel.transform.GetChild(4).gameObject.SetActive(true);
            foodPanel.transform.GetChild(5).gameObject.SetActive(false);
        }

    }

    public void selectFood(GameObject targetObj)
    {
        currentPresentNum = Convert.ToInt32(targetObj.name);
        showfeedPanel();
    }

    public void showfeedPanel()
    {
        feedFoodPanel.SetActive(true);

        // Fills the first event_manager string with the animal's name and the chosen food's name.
        feedFoodPanel.transform.GetChild(2).GetComponent<Text>().text = Galvino.FormatK(_dM.uILanguageData.event_manager[0],
                                                                        new object[] { _dM.animalInformData.animals[currentAnimalNum].name,
                                                                        _dM.foodInformData.foodInforms[currentPresentNum].name });
    }

    //가이드용!
    public void feedGuide()
    {
        // Fixed animal 1 and food 1, skipping the panel selection.
        currentAnimalNum = 1;
        currentPresentNum = 1;

        feedYes();
    }

    public void feedYes()
    {
        feedFoodPanel.SetActive(false);
        hideFoodPanel();
        // Result codes: 2 and 4 use the second pair of good lines, 1 and 3 the first pair, 3 and 4
        // also pay delayed gold, 0 is no reaction, and any other value counts as bad.
        int feedResult = _dM.feedAnimal(currentAnimalNum, currentPresentNum);

        // Good and bad emotions sit 1 unit above the animal and 5 units nearer in z. The nothing
        // emotion uses the bare animal position.
        Vector3 emotionPos = new Vector3(0, 1.0f, -5.0f);
        if (feedResult == 2 || feedResult == 4)
        {
            _myLittleT.ShowNoticeText(_dM.foodInformData.good_food_dialogs[UnityEngine.Random.Range(2, 4)]);
            goodEmotion.SetActive(true);
            goodEmotion.transform.position = _myLittleT.animalGroupTr.GetChild(currentAnimalNum - 1).GetChild(0).position + emotionPos;

            if (feedResult == 4)
            {
                // Invoke looks the method up by its name string, so renaming giveGold6000 breaks
                // this silently. The 3.2 s delay lets the heart reaction play first.
                Invoke("giveGold6000", 3.2f);
            }

            _myLittleT.addAchieve_cnt(AchieveTarget.FeedGood);
            _myLittleT.addAchieve_cnt(AchieveTarget.FeedTarget, currentAnimalNum);

            _myLittleT.SoundPlay(SoundTarget.Success2);
        }
        else if (feedResult == 1 || feedResult == 3)
        {
            _myLittleT.ShowNoticeText(_dM.foodInformData.good_food_dialogs[UnityEngine.Random.Range(0, 2)]);
            goodEmotion.SetActive(true);
            goodEmotion.transform.position = _myLittleT.animalGroupTr.GetChild(currentAnimalNum - 1).GetChild(0).position + emotionPos;

            if (feedResult == 3)
            {
                Invoke("giveGold3000", 3.2f);
            }

            _myLittleT.addAchieve_cnt(AchieveTarget.FeedGood);
            _myLittleT.addAchieve_cnt(AchieveTarget.FeedTarget, currentAnimalNum);

            _myLittleT.SoundPlay(SoundTarget.Success2);
        }
        else if (feedResult == 0)
        {
            _myLittleT.ShowNoticeText(_dM.foodInformData.nothing_dialog);
            nothingEmotion.SetActive(true);
            nothingEmotion.transform.position = _myLittleT.animalGroupTr.GetChild(currentAnimalNum - 1).GetChild(0).position;

            _myLittleT.SoundPlay(SoundTarget.Nothing);
        }
        else
        {
            _myLittleT.ShowNoticeText(_dM.foodInformData.bad_food_dialogs[UnityEngine.Random.Range(0, 4)]);
            badEmotion.SetActive(true);
            badEmotion.transform.position = _myLittleT.animalGroupTr.GetChild(currentAnimalNum - 1).GetChild(0).position + emotionPos;

            _myLittleT.addAchieve_cnt(AchieveTarget.FeedBad);

            _myLittleT.SoundPlay(SoundTarget.Failure);
        }


        // Runs after every feeding result, whichever branch was taken.
        _myLittleT.refreshAnimal();
    }

    /// <summary>
    /// Runs 3.2 s after feedYes and reads currentAnimalNum at that moment, not when it was
    /// scheduled.
    /// </summary>
    private void giveGold3000()
    {
        goldEmotion.SetActive(true);
        goldEmotion.transform.position = _myLittleT.animalGroupTr.GetChild(currentAnimalNum - 1).GetChild(0).position;
        goldEmotion.transform.GetChild(2).GetComponent<Text>().text = "+3000 G";

        // notice_msg[8] receives the amount as its {0} argument.
        _myLittleT.ShowNoticeText(string.Format(_dM.uILanguageData.notice_msg[8], 3000));
        _myLittleT.AddGold(3000);
    }

    private void giveGold6000()
    {
        goldEmotion.SetActive(true);
        goldEmotion.transform.position = _myLittleT.animalGroupTr.GetChild(currentAnimalNum - 1).GetChild(0).position;
        goldEmotion.transform.GetChild(2).GetComponent<Text>().text = "+6000 G";

        _myLittleT.ShowNoticeText(string.Format(_dM.uILanguageData.notice_msg[8], 6000));
        _myLittleT.AddGold(6000);
    }

    public void feedNo()
    {
        feedFoodPanel.SetActive(false);
    }

    public int[] checkAnimalEvent()
    {
        AnimalData[] myAnimals = _dM.myPlayerData.myAnimals;

        //동물별로 열렸나 체크
        for (int i = 1; i < myAnimals.Length; i++)
        {
            animalEventOpen[i] = -1;
            for (int j = 0; j < myAnimals[i].present.Length; j++)
            {
                if (!myAnimals[i].present[j] && myAnimals[i].heart_cnt >= 4 + 4 * j)//하트 4 8 12
                {
                    animalEventOpen[i] = j;
                    break;
                }
            }
        }

        //전부 열렸나 체크
        bool animalAllClear = true;
        // The ending check covers animals 1 to 11 and needs each to have received present index 2.
        for (int i = 1; i < 12; i++)
        {
            if (!myAnimals[i].present[2])
            {
                animalAllClear = false;
                break;
            }
        }

        Debug.Log("animalAllClear" + animalAllClear);
        if (animalAllClear && !_dM.myPlayerData.endingFlag)
        {
            // Animal 1's slot carries the ending marker, and startEventDialog handles 4 as the
            // ending. endingFlag stops it from being offered twice.
            animalEventOpen[1] = 4;
        }

        return animalEventOpen;
    }


    public void startEventDialog(EventInform targetEvent)
    {
        currentEventInform = targetEvent;

        currentAnimalNum = currentEventInform.animal_num;
        // Requires checkAnimalEvent to have run, because the present slot comes from
        // animalEventOpen.
        currentPresentNum = animalEventOpen[currentAnimalNum];

        eventDialogDarkCutton.SetActive(true);
        _myLittleT._panZoom.fixCamFlag = true;
        _myLittleT.zoomInPos(_myLittleT.animalGroupTr.GetChild(currentEventInform.animal_num - 1).GetChild(0).GetChild(0).transform.position);

        // Invoke resolves DialogStart by name and delays it 1.5 s while zoomInPos runs.
        Invoke("DialogStart", 1.5f);

        _myLittleT.TopLeftBtns.SetActive(false);
        _myLittleT.TopLeftObj.SetActive(false);
        _myLittleT.TopRightObj.SetActive(false);
        _myLittleT.musicBarObj.SetActive(false);

        if (currentPresentNum == 4)
        {
            // Pre-increments last_deco_seq, so the new deco takes the next sequence number.
            SavedDeco endingDeco = new SavedDeco(++(_dM.myPlayerData.last_deco_seq), 6, 0);
            _dM.myPlayerData.savedDecos.Add(endingDeco);
            _dM.myPlayerData.endingFlag = true;
        }
        else
            _dM.myPlayerData.myAnimals[currentAnimalNum].present[currentPresentNum] = true;

        if (currentPresentNum == 2)
        {
            _myLittleT.OpenStatueEvent(currentAnimalNum);
        }
        // Saves the present, deco and flag changes as soon as the event starts.
        _dM.SaveJson();


        //하트마크 숨키기
        _myLittleT.animalGroupTr.GetChild(currentEventInform.animal_num - 1).GetChild(_myLittleT.animalGroupTr.GetChild(currentEventInform.animal_num - 1).childCount - 1).gameObject.SetActive(false);

        // Saves the z before pulling the animal to -150.
        animaltempPosz = _myLittleT.animalGroupTr.GetChild(currentEventInform.animal_num - 1).transform.position.z;
        _myLittleT.animalGroupTr.GetChild(currentEventInform.animal_num - 1).transform.position = new 
            Vector3(_myLittleT.animalGroupTr.GetChild(targetEvent.animal_num - 1).transform.position.x,
            _myLittleT.animalGroupTr.GetChild(targetEvent.animal_num - 1).transform.position.y,
            -150.0f);

        // Animal 3 hides two grandchildren during events; EndDialog turns them back on.
        if (currentEventInform.animal_num == 3)
        {
            _myLittleT.animalGroupTr.GetChild(currentEventInform.animal_num - 1).GetChild(1).GetChild(0).gameObject.SetActive(false);
            _myLittleT.animalGroupTr.GetChild(currentEventInform.animal_num - 1).GetChild(2).GetChild(0).gameObject.SetActive(false);
        }

        _myLittleT.addAchieve_cnt(AchieveTarget.EventTarget,currentAnimalNum);
    }

    //Dialog부분
    private void DialogStart()
    {
        eventDialogPanel.SetActive(true);
        
        if (event_dialogs == null)
        {
            event_dialogs = new Queue<Dialog>();
        }
        else
        {
            event_dialogs.Clear();
        }

        foreach (Dialog dialog in currentEventInform.dialogs)
        {
            event_dialogs.Enqueue(dialog);
        }

        DisplayNextSentence();
    }

    public void DisplayNextSentence()
    {
        // Called by DialogStart and by the next button. An empty queue ends the event.
        if (event_dialogs.Count <= 0)
        {
            EndDialog();
            return;
        }

        // The next button stays hidden until TypeSentence finishes typing.
        eventDialogNextBtn.SetActive(false);

        eventDialogPresentImg.transform.parent.gameObject.SetActive(false);

        Dialog dialog = event_dialogs.Dequeue();
        
        eventDialogNextText.text = dialog.reply;

        if (dialog.showImage > 0)
        {
            eventDialogImg.sprite = eventShowingImgs[dialog.showImage];
            eventDialogImg.gameObject.SetActive(true);
        }
        else
        {
            eventDialogImg.gameObject.SetActive(false);
        }     

        StartCoroutine(TypeSentence(dialog.contents));


        // An empty queue after the dequeue means this is the last line, which shows the present
        // earned, except for the ending.
        if (event_dialogs.Count <= 0 && currentPresentNum != 4)
        {
            eventDialogPresentImg.transform.parent.gameObject.SetActive(true);
            eventDialogPresentImg.sprite = _myLittleT._plantM.presentAllSprites[currentAnimalNum].plantColors[currentPresentNum];
            eventDialogPresentImg.SetNativeSize();
        }
    }



    /// <summary>
    /// Types one character every 0.05 s, so 40 characters take 2 s. The voice sound plays for that
    /// span.
    /// </summary>
    IEnumerator TypeSentence(String sentence)
    {
        _myLittleT.SoundPlay(SoundTarget.Voice);

        eventDialogText.text = "";
        foreach (char letter in sentence.ToCharArray())
        {
            eventDialogText.text += letter;
            yield return new WaitForSeconds(0.05f);
        }

        eventDialogNextBtn.SetActive(true);

        _myLittleT.SoundStop(SoundTarget.Voice);
    }

    public void EndDialog()
    {
        eventDialogPanel.SetActive(false);



        _myLittleT.zoomIn();


        _myLittleT.TopLeftBtns.SetActive(true);
        _myLittleT.TopLeftObj.SetActive(true);
        _myLittleT.TopRightObj.SetActive(true);
        _myLittleT.musicBarObj.SetActive(true);

        // Restores the z saved in startEventDialog while keeping the current x and y.
        _myLittleT.animalGroupTr.GetChild(currentEventInform.animal_num - 1).transform.position = new 
            Vector3(_myLittleT.animalGroupTr.GetChild(currentEventInform.animal_num - 1).transform.position.x,
            _myLittleT.animalGroupTr.GetChild(currentEventInform.animal_num - 1).transform.position.y, animaltempPosz);

        eventDialogDarkCutton.SetActive(false);

        // The statue panel depends on the event's own present_num, while the ending panel below
        // depends on currentPresentNum.
        if (currentEventInform.present_num == 2)
        {
            showGetStatuePanel();
        }
        if (currentEventInform.animal_num == 3)
        {
            _myLittleT.animalGroupTr.GetChild(currentEventInform.animal_num - 1).GetChild(1).GetChild(0).gameObject.SetActive(true);
            _myLittleT.animalGroupTr.GetChild(currentEventInform.animal_num - 1).GetChild(2).GetChild(0).gameObject.SetActive(true);
        }
        _myLittleT.refreshAnimal();

        if (currentPresentNum == 4)
        {
            showEndingResultPanel();
        }
    }

    void showEndingResultPanel()
    {
        getEndingDecoPanel.SetActive(true);
    }

    public void showGetStatuePanel()
    {
        getStatuePanel.SetActive(true);
        // The statue sprite uses index animal - 1, and the plant name uses STATUE_START_INDEX - 1
        // + animal, so animal 1 maps to STATUE_START_INDEX.
        getStatuePanel.transform.GetChild(3).GetComponent<Image>().sprite = _myLittleT._plantM.statueSprites[currentAnimalNum - 1];
        getStatuePanel.transform.GetChild(3).GetComponent<Image>().SetNativeSize();
        getStatuePanel.transform.GetChild(4).GetComponent<Text>().text = Galvino.FormatK(_dM.uILanguageData.event_manager[1],
                                                                        new object[] { _dM.plantInformData.plants[MyLittleTManager.STATUE_START_INDEX - 1 + currentAnimalNum].name_ko });
        _myLittleT.addAchieve_cnt(AchieveTarget.OpenStatue);
        // The achievement index is the 0-based animal index.
        _myLittleT.UnlockAchievement(currentAnimalNum - 1);
    }

    public void hideGetStatuePanel()
    {
        getStatuePanel.SetActive(false);
    }

    public void hideGetEndingDecoPanel()
    {
        getEndingDecoPanel.SetActive(false);
    }
}
