/*
 * Runs a tap-driven fishing minigame whose phase is kept in fishingState. showFishingPlayBtn arms
 * state 1, and fishingStart spends a worm and schedules a bite at a random delay. A tap during the
 * bite window starts a reeling phase, where taps raise guageF while Update drains it. Filling the
 * gauge, outlasting the five-second countdown, or failing all pass through state 5 and timed
 * Invoke chains that end in showResult, which pays earning_gold through the shared
 * MyLittleTManager. OnPointerDown routes each tap by state, and QuitFishing and RetryFishing reset
 * the session through InitFishing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Implements IPointerDownHandler so that taps on this object's UI area reach OnPointerDown.
/// </summary>
public class FishingManager : MonoBehaviour, IPointerDownHandler
{
    public MyLittleTManager _myLittleM;
    public Canvas uiCanvas;
    public Text guideText;
    public Text chemCountText;
    public GameObject fishingPanel;
    public GameObject playFishingBtn;
    public GameObject waitHitDialogObj;
    public GameObject hitDialogObj;
    public GameObject chemDialogObj;
    public GameObject getGoldObj;
    public GameObject resultPanel;
    public GameObject fishingCat;
    public GameObject ordinaryCat;
    public Transform goldMotionTr;
    public RectTransform goldGoalTr;
    public Animator fishingCatAnim;
    public AnimationCurve curveAnim;
    public Transform goldSpawnPoint;
    /// <summary>
    /// Payout for a full gauge. fishingStart overwrites it each round with 10000 in guide mode, or
    /// otherwise with a multiple of 1000 from 1000 to 10000.
    /// </summary>
    public int max_fishing_gold = 3000;
    public int earning_gold;
    /// <summary>
    /// Reeling gauge: reaching 1 wins and falling to 0 in state 4 fails. InitFishing resets it to
    /// 0.37.
    /// </summary>
    public float guageF = 0.5f;
    /// <summary>
    /// Gauge gain per tap, rerolled by fishingStart to a value from 0.036 to 0.093.
    /// </summary>
    public float guage_up_power = 0.067f;
    public short fishingState;  //1:ReadyFishing, 2: Fishing, 3:FishOnTheHook, 4:chemRequirement 5: fishing comlete 6 : get money 7 : quit 8: show money moving
    public int fishing_gold;
    /// <summary>
    /// Seconds spent in state 3. A tap must come before it passes 5 to start reeling.
    /// </summary>
    public float hitTimer;
    /// <summary>
    /// Seconds left in the reeling phase, counted down once per second by countChemTime.
    /// </summary>
    private int chem_sec_count;

    void Start()
    {

    }

    void Update()
    {
        // Bite window: if there is no tap within 5 seconds, the round fails.
        if (fishingState == 3)
        {
            hitTimer += Time.deltaTime;
            if (hitTimer > 5f)
            {
                hitTimer = 0f;
                hitDialogObj.SetActive(false);
                FishingFail();
            }
        }

        if (fishingState == 4)
        {
            // Drains 0.37 per second, so starting from 0.37 with no taps the gauge empties in
            // about one second. FishingFail sets state 5, which stops this branch from running
            // again.
            guageF -= Time.deltaTime * 0.37f;
            if (guageF <= 0f)
            {
                FishingFail();
            }
        }
    }

    void GuageUp()
    {
        // Adds the per-round power picked in fishingStart.
        guageF += guage_up_power;
        // Example: at 0.9 with a power of 0.093, one tap gives 0.993 and the next crosses 1, which
        // ends the round with the full payout.
        if (guageF >= 1f)
        {
            FishingCompete();
        }
        _myLittleM.SoundPlay(SoundTarget.Meowing2);
    }

    public void InitFishing()  //fishing init
    {
        // In state 0 OnPointerDown ignores taps until a later phase sets a state.
        fishingState = 0;
        guageF = 0.37f;
        hitTimer = 0f;
        _myLittleM.fishingMode = true;
    }

    public void showFishingPlayBtn()
    {
        // Returns without changing the state while edit mode, zoom-out mode or an open panel holds
        // the screen.
        if (_myLittleM.editMode || _myLittleM.zoomOutMode || fishingPanel.activeSelf || _myLittleM.capturePanel.activeSelf)
            return;

        _myLittleM.showFishingPanel();
        playFishingBtn.SetActive(true);
        // Fills the button label's format string with the current worm count.
        playFishingBtn.transform.GetChild(0).GetComponent<Text>().text = string.Format(_myLittleM._dM.uILanguageData.fishing[0], _myLittleM._dM.myPlayerData.worm_cnt);
        fishingState = 1;
    }

    public void fishingStart()
    {
        // Locks the camera before the bait check; QuitFishing's zoomIn frees it again.
        _myLittleM._panZoom.fixCamFlag = true;
        // Bait is required. Without a worm the player is notified and the session is closed again.
        if (_myLittleM._dM.myPlayerData.worm_cnt > 0)
        {
            _myLittleM.AddWorm(-1);
            _myLittleM.zoomInFishing();
            playFishingBtn.SetActive(false);
            ordinaryCat.SetActive(false);
            fishingCat.SetActive(true);
            fishingCatAnim.SetTrigger("Restart");
            waitHitDialogObj.SetActive(true);
            StartCoroutine(MyLittleTManager.FadeCanvas(waitHitDialogObj.GetComponent<CanvasGroup>(), 0f, 1f, 0.63f));
            // Invoke by name: fishingHit runs 2.67 to 4.76 seconds later and opens the bite
            // window.
            Invoke("fishingHit", Random.Range(2.67f, 4.76f));
            fishingState = 2;
            guage_up_power = Random.Range(0.036f, 0.093f);
            if (_myLittleM.guideMode)
            {
                max_fishing_gold = 10000;
            }
            else
            {
                // Integer Random.Range excludes 11, so this yields 1000 to 10000 in steps of 1000.
                max_fishing_gold = Random.Range(1, 11) * 1000;
            }

            _myLittleM.SoundPlay(SoundTarget.Pop);
        }
        else
        {
            _myLittleM.ShowNoticeText(_myLittleM._dM.uILanguageData.fishing[1]);
            QuitFishing();
            _myLittleM.SoundPlay(SoundTarget.Fail);
        }
    }

    void fishingHit()
    {
        fishingState = 3;
        waitHitDialogObj.SetActive(false);
        hitDialogObj.SetActive(true);
        Handheld.Vibrate();
        _myLittleM.ShowNoticeText(_myLittleM._dM.uILanguageData.fishing[2]);
        _myLittleM.SoundPlay(SoundTarget.Start_Meow);
    }

    void countChemTime()
    {
        // Ends the countdown once the round has been won or failed, so a gauge win does not also
        // trigger the timed payout.
        if (fishingState >= 5) return;

        chem_sec_count--;
        if (chem_sec_count > 0)
        {
            // Re-schedules itself every second. Starting from 5, it reaches FishingComplete_time
            // after five ticks.
            Invoke("countChemTime", 1f);
        }
        else
        {
            FishingComplete_time();
        }
    }

    void fishingChem()
    {
        hitDialogObj.SetActive(false);
        chemDialogObj.SetActive(true);
        fishingCatAnim.SetTrigger("Bite");
        fishingState = 4;
        if (guideText.gameObject.activeSelf) guideText.gameObject.SetActive(false);
        // Five-second reeling phase. Outlasting it pays a share of the maximum that is scaled by
        // the gauge.
        chem_sec_count = 5;
        Invoke("countChemTime", 1f);
    }

    void FishingCompete()
    {
        chemDialogObj.SetActive(false);
        fishingState = 5;
        fishingCatAnim.SetTrigger("Success");
        _myLittleM.addAchieve_cnt(AchieveTarget.Fishing);
        Invoke("FishingComplete2", 1f);
        earning_gold = max_fishing_gold;
    }

    void FishingComplete_time()
    {
        chemDialogObj.SetActive(false);
        fishingState = 5;
        fishingCatAnim.SetTrigger("Success");
        _myLittleM.addAchieve_cnt(AchieveTarget.Fishing);
        Invoke("FishingComplete2", 1f);
        // Pays guageF as a fraction of the maximum, rounded down to a multiple of 100 and kept
        // between 100 and the maximum. Example: max 3000 and gauge 0.5 give (int)15 × 100 = 1500;
        // a gauge of 0.02 gives 0, which is clamped up to 100.
        earning_gold = Mathf.Clamp((int)(max_fishing_gold * guageF * 0.01f) * 100, 100, max_fishing_gold);
    }

    void FishingComplete2()
    {
        if (guideText.gameObject.activeSelf) guideText.gameObject.SetActive(false);
        _myLittleM.ShowNoticeText(_myLittleM._dM.uILanguageData.fishing[3]);
        Invoke("showGetMoney", 1f);
        _myLittleM.SoundPlay(SoundTarget.Success);
    }

    public void FishingFail()
    {
        // State 5 halts both Update branches and countChemTime. With earning_gold at 0, showResult
        // adds nothing.
        fishingState = 5;
        earning_gold = 0;
        fishingCatAnim.SetTrigger("Fail");
        chemDialogObj.SetActive(false);
        Invoke("FishingFail2", 1f);
    }

    void FishingFail2()
    {
        if (guideText.gameObject.activeSelf) guideText.gameObject.SetActive(false);
        _myLittleM.ShowNoticeText(_myLittleM._dM.uILanguageData.fishing[4]);
        StartCoroutine(showResult(false));
        _myLittleM.SoundPlay(SoundTarget.Failure);
    }

    public void showGetMoney()
    {
        chemDialogObj.SetActive(false);
        getGoldObj.SetActive(true);
        getGoldObj.transform.GetChild(1).GetComponent<Text>().text = "+" + earning_gold + " G";
        fishingState = 6;

        GetMoney();
        _myLittleM.SoundPlay(SoundTarget.Coin);
    }

    void GetMoney()
    {
        // The state 6 set by showGetMoney is replaced at once. Taps are ignored until showResult
        // sets state 7.
        fishingState = 8;

        RectTransform canvasRect = uiCanvas.GetComponent<RectTransform>();
        Vector2 spawnViewportPos = Camera.main.WorldToViewportPoint(goldSpawnPoint.position);
        // Maps the viewport position (0 to 1) to offsets from the canvas centre. Viewport (0.5,
        // 0.5) on a 1080×1920 canvas gives (0, 0), and viewport (1, 1) gives (540, 960).
        Vector2 goldStartPos = new Vector2((spawnViewportPos.x * canvasRect.sizeDelta.x) - (canvasRect.sizeDelta.x * 0.5f), (spawnViewportPos.y * canvasRect.sizeDelta.y) - (canvasRect.sizeDelta.y * 0.5f));

        goldMotionTr.gameObject.SetActive(true);
        for (int i = 0; i < goldMotionTr.childCount; i++)
        {
            goldMotionTr.GetChild(i).GetComponent<RectTransform>().anchoredPosition = goldStartPos;
            // Each child coin moves toward the gold counter with its own random timing arguments
            // (2 to 3 and 0 to 0.5).
            StartCoroutine(CurveMovement.MoveTo(goldMotionTr.GetChild(i).GetComponent<RectTransform>().transform, goldGoalTr.transform.position, curveAnim, Random.Range(2f, 3f), Random.Range(0f, 0.5f)));
        }

        StartCoroutine(showResult(true));
    }

    IEnumerator showResult(bool successFlag)
    {
        // The delay lets the payout or fail animation play before the result panel appears.
        yield return new WaitForSeconds(1.97f);

        chemDialogObj.SetActive(false);
        // In state 7 the next tap calls QuitFishing.
        fishingState = 7;

        resultPanel.SetActive(true);
        // Child 0 is the success view and child 1 the failure view, and only one of them is shown.
        resultPanel.transform.GetChild(0).gameObject.SetActive(successFlag);
        resultPanel.transform.GetChild(1).gameObject.SetActive(!successFlag);

        resultPanel.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = string.Format(_myLittleM._dM.uILanguageData.fishing[5], earning_gold);
        resultPanel.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = _myLittleM._dM.uILanguageData.fishing[6];

        // Runs for both outcomes; on failure earning_gold is 0.
        _myLittleM.AddGold(earning_gold);

        if (successFlag)
        {
            _myLittleM.SoundPlay(SoundTarget.Success2);
        }
        else
        {
            _myLittleM.SoundPlay(SoundTarget.Failure2);
        }
    }

    public void RetryFishing()
    {
        resultPanel.SetActive(false);
        InitFishing();
        // InitFishing first resets the state, timer and gauge to 0.37, so the new round starts
        // from the same values as a first round.
        fishingStart();
        _myLittleM.SoundPlay(SoundTarget.BtnSound);
    }

    public void QuitFishing()
    {
        resultPanel.SetActive(false);
        InitFishing();
        _myLittleM.hideFishingPanel();
        fishingCat.SetActive(false);
        // Shows the ordinary cat again only when the plant manager's catState is positive.
        if (_myLittleM._plantM.catState > 0)
        {
            ordinaryCat.SetActive(true);
        }
        _myLittleM.zoomIn();
        // In guide mode, hands control back to GuideManager so the tutorial can continue.
        if (_myLittleM.guideMode)
        {
            _myLittleM._guideM.fishingEnd();
        }
        goldMotionTr.gameObject.SetActive(false);
        _myLittleM.SoundPlay(SoundTarget.BtnSound);

        _myLittleM.fishingMode = false;
    }

    /// <summary>
    /// Taps act only in states 1, 3, 4 and 7; every other state ignores them.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (fishingState == 1)
        {
            _myLittleM.hideFishingPanel();
        }
        else if (fishingState == 3)
        {
            fishingChem();
        }
        else if (fishingState == 4)
        {
            GuageUp();
        }
        else if (fishingState == 7)
        {
            QuitFishing();
        }
    }
}
