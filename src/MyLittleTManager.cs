/*
 * Runs the play scene from first tap to ongoing play and routes the player's actions into saved
 * player data. Start loads the saved JSON and starts auth in state 0. TapToStart moves to state 1
 * and hands the login check to the data manager. checkCompletePlayerLoginState(true) sets state 2,
 * activates the owned frames and asks PlantManager to load the plants; PlantManager then calls
 * introLoadComplete, which restores weeds, music and the guide or attendance panel, and starts a
 * one-minute GameTick. Update, the UI handlers and the ad callbacks all change
 * DataManager.myPlayerData and usually end with SaveJson. The flags currentFrame, editMode,
 * fishingMode and guideMode are shared state that decides which input, camera moves and panels are
 * allowed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// One sound effect each; the manager holds one AudioSource per value, in this order.
/// </summary>
public enum SoundTarget
{
    /// <summary>
    /// Each value is cast to int and used as an index into soundSources, so this order must match
    /// the inspector array. Inserting a value in the middle shifts every later sound.
    /// </summary>
    BtnSound, BtnCloseSound, Buy, Coin, Eat, Fail, Failure, Failure2, Inven, InvenMove, Meowing2,
    Nothing, Pop, Start_Meow, Success, Success2, Talk, Voice
}

/// <summary>
/// Values are indexes into achieve_inform. 0 is the guide's own achievement; from 17 on the
/// achievement also names an animal (1 to 11), and ChangeMusic names a track (0 to 4).
/// </summary>
public enum AchieveTarget
{
    /// <summary>
    /// These numbers are passed as int to DataManager.addAchieve and used to index achieveInforms,
    /// so renumbering a value changes which saved achievement it counts.
    /// </summary>
    Guide = 0, Talking = 1, FeedGood = 2, FeedBad = 3, Fishing = 4, BuyPlant = 5, BuySpecial = 6,
    BuyDeco = 7, BuyFrame = 8, OpenStatue = 9, WaterAll = 10, RemoveWeeds = 11, GetBubble = 12,
    GetFood = 13, ShareCapture = 14, ChangeMusic = 15, AnimalVisit = 16,
    TalkingTarget = 17, FeedTarget = 18, EventTarget = 19
}

/// <summary>
/// Main manager of the play scene: start and login, the field (frames, taps, weeds, animals),
/// gold, worms and food, achievements, rewarded-ad payouts, sounds and notices.
/// </summary>
public class MyLittleTManager : MonoBehaviour
{
    /// <summary>
    /// OpenStatueEvent computes STATUE_START_INDEX - 1 + animalNum, so animal 3 gets plant id 31.
    /// </summary>
    public const int STATUE_START_INDEX = 29;   // plant id of animal 1's statue; animal n's is 28 + n
    public const int MAX_FRAME_PLANT = 12;
    public const int MAX_FRAME_DECO = 6;
    public const int WILD_CNT_MAX = 6;
    /// <summary>
    /// WeedsCycle divides the minutes from checkCycleTime by this value: 45 minutes give 2 cycles,
    /// and 19 give none.
    /// </summary>
    public const int WILD_RESPAWN_MINUTE = 20;
    /// <summary>
    /// WateringAllPlant sets water_status to this value for each living plant it waters.
    /// </summary>
    const int WATER_FULL = 100;

    public DataManager _dM;
    public PlantManager _plantM;
    public PanZoom _panZoom;
    public CameraZoom _cameraZoom;
    public EventManager _eventM;
    public FishingManager _fishingM;
    public GuideManager _guideM;
    public Firebase1N1Manager _firebaseM;
    public RealtimeDatabase _rtDB;
    public MusicManager _musicM;
    public EditManager _editM;
    public SelectPreset _selectPreset;

    public GameObject taptoStartObj;
    public GameObject loginPanel;
    public GameObject loginingPanel;
    public GameObject freezeGamePanel;
    public GameObject TopLeftBtns;
    public GameObject TopLeftObj;
    public GameObject TopRightObj;
    public GameObject musicBarObj;
    public GameObject achieveBtn;
    public GameObject achievePanel;
    public Transform achieveGroupTr;
    public GameObject animalEventUIObj;
    public Transform animalGroupTr;
    public GameObject newAnimalPanel;
    public GameObject buyingProcessPanel;
    public GameObject capturePanel;
    public GameObject attendancePanel;
    public GameObject wateringBtn;
    public GameObject noticeObj;
    public Text noticeText;
    public Text goldText;
    public Text wormText;
    public GameObject prevFrameBtn;
    public GameObject nextFrameBtn;
    public GameObject frameAdsBtn;

    /// <summary>
    /// Indexed by frame number, in parallel with myPlayerData.myframes. A myframes value of 0 means
    /// the frame is not owned; any other value picks the sprite in frameSprites.
    /// </summary>
    public GameObject[] framePlaces;
    public Sprite[] frameSprites;
    public Sprite[] animalThumbs;
    public Sprite[] animalThumbs2;
    public Sprite[] foodSprites;
    public Sprite[] heartSprites;
    /// <summary>
    /// Indexed by (int)SoundTarget in SoundPlay and SoundStop.
    /// </summary>
    public AudioSource[] soundSources;
    /// <summary>
    /// UnlockAchievement uses statueNum directly as the index into this array.
    /// </summary>
    public string[] statueAchievementIds;

    public GameObject sickle;
    public GameObject rainCloudPrefab;
    public GameObject foodPrefab;
    public GameObject wormPrefab;
    public GameObject weedsPrefab;
    public GameObject weedsSeedPrefab;
    public Vector2 weedsAreaMin;
    public Vector2 weedsAreaMax;

    /// <summary>
    /// payAttendance picks the same day index in both arrays but wraps by attendanceGolds.Length
    /// alone, so attendanceWorms must be at least as long.
    /// </summary>
    public int[] attendanceGolds;
    public int[] attendanceWorms;
    public int chunbongWorms = 3;
    /// <summary>
    /// zoomIn uses zoomInOrtho, zoomOut uses zoomOutOrtho, and zoomInPos uses zoomInPosOrtho.
    /// </summary>
    public float zoomInOrtho = 11.63f;
    public float zoomOutOrtho = 30f;
    public float zoomInPosOrtho = 6f;

    /// <summary>
    /// Cleared by cancelBuying, which also hides buyingProcessPanel.
    /// </summary>
    public bool buyingProcess;
    public bool civaFlag;
    public bool editMode;
    public bool fishingMode;
    public bool guideMode;
    public bool zoomOutMode;
    public int currentFrame;
    /// <summary>
    /// Only checkCompletePlayerLoginState(true) sets this to 2. Update ignores taps until then, and
    /// OnApplicationPause saves only in state 2.
    /// </summary>
    public int currentGameState;  //0: tap to start, 1: logging in, 2: playing
    /// <summary>
    /// A 1-based animal number: child animalNum - 1 of animalGroupTr.
    /// </summary>
    public int selectedAnimal;

    void Start()
    {
        // Saved data is loaded before auth starts and before any tap can move the state past 0.
        _dM.LoadJson();
        _firebaseM.InitAuth();
        currentGameState = 0;
        taptoStartObj.SetActive(true);
    }

    public void TapToStart()
    {
        // Only the first tap counts; later taps are ignored once the state has left 0.
        if (currentGameState != 0)
            return;
        currentGameState = 1;
        taptoStartObj.SetActive(false);
        // The state stays 1 until checkCompletePlayerLoginState(true) runs.
        _dM.checkPlayerLoginState();
    }

    public void GuestLogin()
    {
        // The logging-in panel stays up until inLoginingEnd or a successful login hides it.
        loginingPanel.SetActive(true);
        _dM.LoginAnonymous();
    }

    public void GoogleLogin()
    {
        loginingPanel.SetActive(true);
        _firebaseM.googleLogin();
    }

    public void FacebookLogin()
    {
        loginingPanel.SetActive(true);
        _firebaseM.facebookLogin();
    }

    public void inLoginingEnd()
    {
        loginingPanel.SetActive(false);
    }

    public void loginSuccess()
    {
        loginPanel.SetActive(false);
        loginingPanel.SetActive(false);
        // The realtime database is set up before the player's data is requested.
        _rtDB.DatabaseInit();
        _dM.loadPlayerData();
    }

    /// <summary>
    /// false shows the login panel; true starts play with the loaded player data.
    /// </summary>
    public void checkCompletePlayerLoginState(bool completeFlag)
    {
        if (!completeFlag)
        {
            // The login panel is shown and the state is left at 1, so TapToStart stays blocked and
            // Update still ignores taps.
            loginPanel.SetActive(true);
            return;
        }
        loginPanel.SetActive(false);
        loginingPanel.SetActive(false);
        taptoStartObj.SetActive(false);
        _rtDB.DatabaseInit();
        currentGameState = 2;
        currentFrame = 0;
        // framePlaces.Length bounds the loop, so myframes must have at least that many entries.
        for (int i = 0; i < framePlaces.Length; i++)
        {
            if (_dM.myPlayerData.myframes[i] != 0)
                loadFrameTarget(i);
        }
        // Runs after currentFrame is reset to 0, so the frame buttons reflect the first frame.
        refreshFrameState();
        zoomIn();
        // Plant loading comes last; the rest of the startup continues in introLoadComplete once
        // the plants are placed.
        _plantM.AllLoadPlant();
    }

    /// <summary>
    /// Called by PlantManager once every saved plant is on its frame.
    /// </summary>
    public void introLoadComplete()
    {
        // A selected_preset_num of -1, meaning no preset has been chosen yet, puts the game in
        // guide mode.
        guideMode = _dM.myPlayerData.selected_preset_num == -1;
        _panZoom.guideMode = guideMode;
        // Growth is brought up to date before the cat, the vison and the weeds load.
        _dM.checkGrowthTime();
        _plantM.CatLoad();
        _plantM.VisonLoad();
        // Saved weeds are rebuilt first; WeedsCycle then adds the ones due for the time that has
        // passed.
        for (int i = 0; i < _dM.myPlayerData.savedWeeds.Count; i++)
        {
            CreateWeedsObj(_dM.myPlayerData.savedWeeds[i]);
        }
        WeedsCycle();
        _musicM.InitMusic(_dM.myPlayerData.musicOn);
        if (guideMode)
        {
            // Achievements are seeded only when the list is empty, so running the guide again does
            // not reseed them or give a second bait worm.
            if (_dM.myPlayerData.myAchieves.Count == 0)
            {
                _dM.setAllAchieve();
                _dM.myPlayerData.worm_cnt++;    // the bait of the guide's fishing step
            }
            _selectPreset.gameObject.SetActive(true);
        }
        else if (_dM.myPlayerData.last_stamp_date != _dM.serverTime.Now.ToShortDateString())
        {
            attendancePanel.SetActive(true);
        }
        RefreshGoldAndWorm();
        refreshAchieveUI();
        refreshAnimal();
        // The method is named as a string; the first tick comes 60 seconds after this call and
        // then every 60 seconds. Each further call here would add another schedule.
        InvokeRepeating("GameTick", 60f, 60f);
    }

    void GameTick()
    {
        _dM.checkGrowthTime();
        WeedsCycle();
        refreshAnimal();
        // Saving comes last, so the growth, weeds and visit changes of this tick are saved.
        _dM.SaveJson();
    }

    void Update()
    {
        // Taps are handled only while playing and only on the press frame, and never when the
        // pointer is over UI.
        if (currentGameState != 2 || !Input.GetMouseButtonDown(0) || EventSystem.current.IsPointerOverGameObject())
            return;
        Collider2D hit = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        if (hit == null)
            return;
        // Pickups are checked in this order: food, worm, bubble, weed seed. Animals are checked
        // only when none of these was hit and the game is in neither edit nor fishing mode.
        if (hit.GetComponent<FoodProp>() != null)
            hit.GetComponent<FoodProp>().touchMe();
        else if (hit.GetComponent<WormProp>() != null)
            hit.GetComponent<WormProp>().touchMe();
        else if (hit.GetComponent<Bubble>() != null)
            hit.GetComponent<Bubble>().ImGone();
        else if (hit.GetComponent<WeedsSeed>() != null)
            hit.GetComponent<WeedsSeed>().ImGone();
        else if (!editMode && !fishingMode)
        {
            // Walks up from the hit collider until it reaches a direct child of animalGroupTr.
            // That child's sibling index plus one is the animal number, so the third child gives
            // selectAnimal(3). The method then returns even if no child matched.
            for (Transform tr = hit.transform; tr.parent != null; tr = tr.parent)
            {
                if (tr.parent == animalGroupTr)
                {
                    for (int i = 0; i < animalGroupTr.childCount; i++)
                    {
                        if (animalGroupTr.GetChild(i) == tr)
                            selectAnimal(i + 1);
                    }
                    return;
                }
            }
        }
    }

    /// <summary>
    /// An animal with its heart mark on opens its present event; otherwise talk and feed show.
    /// </summary>
    public void selectAnimal(int animalNum)
    {
        selectedAnimal = animalNum;
        Transform animalTr = animalGroupTr.GetChild(animalNum - 1);
        // The last child of an animal is the heart mark that refreshAnimal turns on while a
        // present event is open.
        if (animalTr.GetChild(animalTr.childCount - 1).gameObject.activeSelf)
        {
            // eventOpen is indexed by the animal number, not by the child index.
            _eventM.startEventDialog(_dM.findEventInform(animalNum, _eventM.animalEventOpen[animalNum]));
            return;
        }
        // The talk and feed UI is placed at the animal's first child.
        animalEventUIObj.transform.position = animalTr.GetChild(0).position;
        animalEventUIObj.SetActive(true);
        SoundPlay(SoundTarget.BtnSound);
    }

    public void guideSelectCat()
    {
        // The guide always works with animal 1.
        selectAnimal(1);
    }

    public void guideEnd()
    {
        guideMode = false;
        _panZoom.guideMode = false;
        _dM.SaveJson();
    }

    //----------------------------------------------------------------- gold, worms, food
    public void AddGold(int amount)
    {
        // The amount is not checked, so a negative amount subtracts gold. The display is refreshed
        // before the save.
        _dM.myPlayerData.gold += amount;
        RefreshGoldAndWorm();
        _dM.SaveJson();
    }

    public void AddWorm(int amount)
    {
        _dM.myPlayerData.worm_cnt += amount;
        RefreshGoldAndWorm();
        _dM.SaveJson();
    }

    public void addFood(int foodNum)
    {
        // In guide mode the guide is told about the food instead of counting the GetFood
        // achievement.
        _dM.myPlayerData.myFoodCnt[foodNum]++;
        if (guideMode)
            _guideM.GetedFood();
        else
            addAchieve_cnt(AchieveTarget.GetFood);
        SoundPlay(SoundTarget.Eat);
        _dM.SaveJson();
    }

    public void bubbleOut(int gold, GameObject bubbleObj)
    {
        // The achievement is counted first; AddGold then refreshes the display and saves.
        addAchieve_cnt(AchieveTarget.GetBubble);
        AddGold(gold);
        SoundPlay(SoundTarget.Coin);
    }

    void RefreshGoldAndWorm()
    {
        goldText.text = _dM.myPlayerData.gold.ToString();
        wormText.text = _dM.myPlayerData.worm_cnt.ToString();
    }

    public void CreateFoodObj(Transform spawnTr)
    {
        // The food is created under the spawn point's parent at the spawn point's world position.
        // Its type is a random index in [0, foodSprites.Length), because the integer Random.Range
        // excludes its upper bound, so foodInforms needs at least that many entries.
        GameObject newFood = Instantiate(foodPrefab, spawnTr.parent);
        newFood.transform.position = spawnTr.position;
        newFood.GetComponent<FoodProp>().InitFood(this, _dM.foodInformData.foodInforms[Random.Range(0, foodSprites.Length)]);
    }

    public void CreateWormObj(Transform spawnTr)
    {
        GameObject newWorm = Instantiate(wormPrefab, spawnTr.parent);
        newWorm.transform.position = spawnTr.position;
        newWorm.GetComponent<WormProp>().InitWorm(this);
    }

    //----------------------------------------------------------------- weeds and sickle
    /// <summary>
    /// Each full respawn cycle adds a weed on every owned frame below WILD_CNT_MAX; every third
    /// one is a seed that drops food or worms.
    /// </summary>
    void WeedsCycle()
    {
        // Integer division drops any partial cycle; for example 59 minutes give 2.
        int cycles = _dM.checkCycleTime() / WILD_RESPAWN_MINUTE;
        PlayerData pd = _dM.myPlayerData;
        for (int f = 0; f < framePlaces.Length; f++)
        {
            // Frames the player does not own get no weeds.
            if (pd.myframes[f] == 0)
                continue;
            // checkWildCnt is checked before each new weed, so a frame stops at its limit however
            // many cycles are due.
            for (int c = 0; c < cycles && _dM.checkWildCnt(f); c++)
            {
                SavedWeeds newWeeds = new SavedWeeds();
                // The pre-increment gives each weed a new sequence number, and WeedsOut later uses
                // that number to remove the saved record.
                newWeeds.weeds_seq = ++pd.last_wild_seq;
                newWeeds.placed_frame = f;
                newWeeds.placed_x = Random.Range(weedsAreaMin.x, weedsAreaMax.x);
                newWeeds.placed_y = Random.Range(weedsAreaMin.y, weedsAreaMax.y);
                // The counter is shared across all frames, so the 3rd, 6th, 9th and later weeds
                // are seeds.
                newWeeds.seed_flag = ++pd.seed_spawn_cnt % 3 == 0;
                pd.savedWeeds.Add(newWeeds);
                CreateWeedsObj(newWeeds);
            }
        }
    }

    void CreateWeedsObj(SavedWeeds sWeeds)
    {
        Transform frameTr = framePlaces[sWeeds.placed_frame].transform;
        // A seed keeps its prefab's local position; only plain weeds use the saved x and y.
        if (sWeeds.seed_flag)
        {
            GameObject seedObj = Instantiate(weedsSeedPrefab, frameTr);
            seedObj.GetComponent<WeedsSeed>().Init(sWeeds.weeds_seq, this);
            return;
        }
        GameObject weedsObj = Instantiate(weedsPrefab, frameTr);
        // Local z is set to -10 for each plain weed.
        weedsObj.transform.localPosition = new Vector3(sWeeds.placed_x, sWeeds.placed_y, -10f);
        weedsObj.GetComponentInChildren<Weeds>().Init(sWeeds.weeds_seq, this);
    }

    public void WeedsOut(int weedsSeq, GameObject weedsObj, bool seedFlag)
    {
        // The saved record is removed by its sequence number, then the guide and the achievement
        // are updated, and the data is saved.
        _dM.removeWeeds(weedsSeq);
        if (guideMode)
            _guideM.weedsMinus();
        addAchieve_cnt(AchieveTarget.RemoveWeeds);
        _dM.SaveJson();
    }

    public void SickleModeActive()
    {
        sickle.SetActive(true);
        // The sickle is initialized with the frame currently shown.
        sickle.GetComponent<Sickle>().Init(framePlaces[currentFrame]);
    }

    public void SickleModeDeactive()
    {
        sickle.SetActive(false);
    }

    //----------------------------------------------------------------- watering
    public void WateringModeActive()
    {
        wateringBtn.SetActive(true);
    }

    /// <summary>
    /// Fills the water of every living plant on the shown frame; withered ones need the rainbow ad.
    /// </summary>
    public void WateringAllPlant()
    {
        wateringBtn.SetActive(false);
        Instantiate(rainCloudPrefab, framePlaces[currentFrame].transform);
        foreach (SavedPlant p in _dM.myPlayerData.savedPlants)
        {
            // Only plants on the shown frame with water above 0 and grow_type 0 are filled;
            // withered plants (0 or below) are skipped.
            if (p.placed_frame == currentFrame && p.water_status > 0 && _dM.plantInformData.plants[p.plant_id].grow_type == 0)
            {
                p.water_status = WATER_FULL;
                _plantM.UpdatePlant(p);
            }
        }
        // The WaterAll achievement counts even when no plant was watered.
        addAchieve_cnt(AchieveTarget.WaterAll);
        _dM.SaveJson();
    }

    //----------------------------------------------------------------- rewarded ads
    public void zariAdsComplete()
    {
        int lastFrameIndex = _dM.getLastFrameIndex();
        // -1 means there is no frame left to unlock.
        if (lastFrameIndex == -1)
            return;
        // An unlocked frame gets the value 1, so it shows frameSprites[1].
        _dM.myPlayerData.myframes[lastFrameIndex] = 1;
        loadFrameTarget(lastFrameIndex);
        refreshFrameState();
        _dM.SaveJson();
    }

    public void GetAttendance()
    {
        // Normal attendance pays once; GetGoldAndWormTwiceComplete pays double.
        payAttendance(1);
    }

    public void GetGoldAndWormTwiceComplete()
    {
        payAttendance(2);
    }

    void payAttendance(int times)
    {
        PlayerData pd = _dM.myPlayerData;
        attendancePanel.SetActive(false);
        // If today has already been stamped, the panel closes, notice 9's sibling message 10 is
        // shown and nothing is paid.
        if (pd.last_stamp_date == _dM.serverTime.Now.ToShortDateString())
        {
            ShowNoticeText(_dM.uILanguageData.notice_msg[10]);
            return;
        }
        // The day is read before daily_index increases and wraps around the table: with 7 entries
        // and daily_index 9, day 2 is paid.
        int day = pd.daily_index % attendanceGolds.Length;
        pd.last_stamp_date = _dM.serverTime.Now.ToShortDateString();
        pd.daily_index++;
        ShowNoticeText(string.Format(_dM.uILanguageData.notice_msg[9], attendanceGolds[day] * times, attendanceWorms[day] * times));
        // Worms are added before gold; each call refreshes the display and saves.
        AddWorm(attendanceWorms[day] * times);
        AddGold(attendanceGolds[day] * times);
    }

    public void completeChunbong()
    {
        // AddWorm saves the flag together with the worms.
        _dM.myPlayerData.chunbongFlag = true;
        AddWorm(chunbongWorms);
    }

    public void rainbowAdsComplete()
    {
        foreach (SavedPlant p in _dM.myPlayerData.savedPlants)
        {
            // Withered plants (water 0 or below, grow_type 0) on any frame are revived; plants
            // with placed_frame -1 are skipped.
            if (p.placed_frame != -1 && p.water_status <= 0 && _dM.plantInformData.plants[p.plant_id].grow_type == 0)
            {
                _dM.revivePlant(p.plant_seq);
                _plantM.UpdatePlant(p);
            }
        }
        // Animals are checked again after the plants have changed.
        refreshAnimal();
        _dM.SaveJson();
    }

    public void BGMPause()
    {
        // Pausing is unconditional, but resuming happens only while musicFlag is set.
        _musicM.BGMAudio.Pause();
    }

    public void BGMResume()
    {
        if (_musicM.musicFlag)
            _musicM.BGMAudio.UnPause();
    }

    //----------------------------------------------------------------- animals
    /// <summary>
    /// Shows animals 2 to 11 whose grown plant stands on the shown frame (the cat and the vison are
    /// loaded by PlantManager), and turns on the heart mark of each animal with a present waiting.
    /// A newcomer waits for the next refresh while another's first-visit panel is open.
    /// </summary>
    public void refreshAnimal()
    {
        // eventOpen is indexed by animal number; a value of 0 or more means a present event is
        // open.
        int[] eventOpen = _eventM.checkAnimalEvent();
        // Animals 1 to 12 map to children 0 to 11. Only animals 2 to 11 are placed here; animals 1
        // and 12 only have their heart mark set.
        for (int a = 1; a <= 12; a++)
        {
            Transform animalTr = animalGroupTr.GetChild(a - 1);
            if (a > 1 && a < 12)
            {
                SavedPlant host = null;
                foreach (SavedPlant p in _dM.myPlayerData.savedPlants)
                {
                    PlantInform inform = _dM.plantInformData.plants[p.plant_id];
                    // The first grown plant on the shown frame whose epic_num equals the animal
                    // becomes the host. Because && binds tighter than ||, only animals 7 and 8
                    // also need checkAnimalAppearable.
                    if (host == null && p.placed_frame == currentFrame && inform.epic_num == a && p.checkGrowthEnd(inform.grow_type)
                        && (a != 7 && a != 8 || _dM.checkAnimalAppearable(a, p)))
                        host = p;
                }
                // While the new-animal panel is open, an animal that has never visited is held
                // back.
                if (newAnimalPanel.activeSelf && _dM.myPlayerData.myAnimals[a].visit_cnt == 0)
                    host = null;
                // The earlier state is read before the change, so a visit is counted only when an
                // animal goes from hidden to shown. Leaving a frame and coming back counts it
                // again.
                bool wasShown = animalTr.gameObject.activeSelf;
                animalTr.gameObject.SetActive(host != null);
                if (host != null)
                {
                    // Depth follows y: y = 10 gives z = 1, and y = 0 gives z = -1.
                    animalTr.position = new Vector3(host.placed_x, host.placed_y, host.placed_y * 0.2f - 1f);
                    if (!wasShown)
                    {
                        _dM.AddAnimalVisit(a);
                        addAchieve_cnt(AchieveTarget.AnimalVisit);
                    }
                }
            }
            // The heart is shown only on an animal that is active and has an event open.
            animalTr.GetChild(animalTr.childCount - 1).gameObject.SetActive(animalTr.gameObject.activeSelf && eventOpen[a] >= 0);
        }
    }

    public void showNewAnimalPanel(int animalNum)
    {
        // The animal number indexes both the animal data and animalThumbs. Children 0, 1 and 2 of
        // the panel are the image, the name and the greeting.
        AnimalInform inform = _dM.animalInformData.animals[animalNum];
        newAnimalPanel.SetActive(true);
        newAnimalPanel.transform.GetChild(0).GetComponent<Image>().sprite = animalThumbs[animalNum];
        newAnimalPanel.transform.GetChild(1).GetComponent<Text>().text = inform.name;
        newAnimalPanel.transform.GetChild(2).GetComponent<Text>().text = inform.hello;
    }

    /// <summary>
    /// The statue of the animal goes into the inventory as a plant.
    /// </summary>
    public void OpenStatueEvent(int animalNum)
    {
        // For animal 2 this is 29 - 1 + 2 = 30. The new plant is not saved here.
        int statueId = STATUE_START_INDEX - 1 + animalNum;
        _dM.myPlayerData.savedPlants.Add(new SavedPlant(++_dM.myPlayerData.last_plant_seq, statueId, 0,
            _dM.plantInformData.plants[statueId].size, _dM.serverTime.Now.ToString()));
    }

    public void UnlockAchievement(int statueNum)
    {
        // A progress of 100 reports the platform achievement as complete; the result is only
        // logged.
        Social.ReportProgress(statueAchievementIds[statueNum], 100.0, success => Debug.Log("ReportProgress " + success));
    }

    //----------------------------------------------------------------- achievements
    public void addAchieve_cnt(AchieveTarget target)
    {
        // The achievement button is updated only when addAchieve returns true.
        if (_dM.addAchieve((int)target))
            lightAchieveBtn();
    }

    public void addAchieve_cnt(AchieveTarget target, int arrayNum)
    {
        if (_dM.addAchieve((int)target, arrayNum))
            lightAchieveBtn();
    }

    void lightAchieveBtn()
    {
        // Child 0 is shown while no reward can be claimed, and child 1 when one can. The panel is
        // redrawn only if it is open.
        bool reached = _dM.checkAchieveGetReward();
        achieveBtn.transform.GetChild(0).gameObject.SetActive(!reached);
        achieveBtn.transform.GetChild(1).gameObject.SetActive(reached);
        if (achievePanel.activeSelf)
            refreshAchieveUI();
    }

    /// <summary>
    /// Rows show the first five held achievements: text, progress, reward and the reward button.
    /// </summary>
    public void refreshAchieveUI()
    {
        List<SavedAchieve> achieves = _dM.myPlayerData.myAchieves;
        // Fills at most five rows and never more than the rows that exist. Rows beyond the held
        // achievements are hidden.
        for (int i = 0; i < 5 && i < achieveGroupTr.childCount; i++)
        {
            Transform row = achieveGroupTr.GetChild(i);
            row.gameObject.SetActive(i < achieves.Count);
            if (i >= achieves.Count)
                continue;
            AchieveInform inform = _dM.achieveInformData.achieveInforms[achieves[i].target_achieve];
            // ChangeMusic takes its name from BGMTitles. Every other target indexes the animals by
            // target_array_num, so that value must be a valid animal index even when the text does
            // not use the name.
            string targetName = achieves[i].target_achieve == (int)AchieveTarget.ChangeMusic
                ? _musicM.BGMTitles[achieves[i].target_array_num]
                : _dM.animalInformData.animals[achieves[i].target_array_num].name;
            row.GetChild(0).GetComponent<Text>().text = string.Format(inform.achieve_text, targetName);
            // Progress is capped at the target, so 7 of 5 shows "5 / 5".
            row.GetChild(1).GetComponent<Text>().text = Mathf.Min(achieves[i].current_amount, inform.target_amount) + " / " + inform.target_amount;
            row.GetChild(2).GetComponent<Text>().text = inform.reward_gold + " G";
            // Child 3, the reward button, appears once the target is reached.
            row.GetChild(3).gameObject.SetActive(achieves[i].current_amount >= inform.target_amount);
        }
    }

    public void showAchievePanel()
    {
        achievePanel.SetActive(true);
        refreshAchieveUI();
    }

    public void getReward(int rowNum)
    {
        // rowNum matches the order of myAchieves, because refreshAchieveUI draws row i from
        // myAchieves[i].
        SavedAchieve achieve = _dM.myPlayerData.myAchieves[rowNum];
        AchieveInform inform = _dM.achieveInformData.achieveInforms[achieve.target_achieve];
        // A row whose target is not reached pays nothing.
        if (achieve.current_amount < inform.target_amount)
            return;
        // The achievement is removed and a new one is queued, then the gold is paid (AddGold
        // saves) and the button is updated.
        _dM.myPlayerData.myAchieves.RemoveAt(rowNum);
        _dM.enqueueAchieve();
        _dM.myPlayerData.achieve_complete_cnt++;
        AddGold(inform.reward_gold);
        lightAchieveBtn();
        SoundPlay(SoundTarget.Coin);
    }

    //----------------------------------------------------------------- edit mode
    public void EditModeOn()
    {
        // Editing cannot start during the guide or while fishing.
        if (guideMode || fishingMode)
            return;
        editMode = true;
        animalEventUIObj.SetActive(false);
        _editM.showInventory();
        _plantM.plantEditAreaOn(currentFrame);
        editMotionSwitch(false);
        SoundPlay(SoundTarget.BtnSound);
    }

    public void EditModeOff()
    {
        // The edit state is saved before the mode flag clears and the inventory hides.
        _editM.currentStateSave();
        editMode = false;
        _editM.hideInventory();
        _plantM.plantEditAreaOff();
        editMotionSwitch(true);
        _dM.SaveJson();
        refreshAnimal();
        SoundPlay(SoundTarget.BtnCloseSound);
    }

    /// <summary>
    /// Plants and decos stand still while the garden is edited.
    /// </summary>
    void editMotionSwitch(bool on)
    {
        // Plant and deco motion is turned off when editing starts and back on when it ends.
        _plantM.allPlantAnimatorSwitch(on);
        foreach (Deco deco in _plantM.loadedDeco)
            deco.motionSwitch(on);
    }

    //----------------------------------------------------------------- frames and camera
    public void loadFrameTarget(int frameNum)
    {
        framePlaces[frameNum].SetActive(true);
        // The frame's stored value is the index of its sprite.
        framePlaces[frameNum].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = frameSprites[_dM.myPlayerData.myframes[frameNum]];
    }

    public void refreshFrameState()
    {
        int[] frames = _dM.myPlayerData.myframes;
        prevFrameBtn.SetActive(currentFrame > 0);
        // The next button needs an owned next frame; the previous button shows on any frame after
        // the first.
        nextFrameBtn.SetActive(currentFrame + 1 < framePlaces.Length && frames[currentFrame + 1] != 0);
        // The ad button shows while a frame is still left to unlock.
        frameAdsBtn.SetActive(_dM.getLastFrameIndex() != -1);
    }

    public void nextFrame()
    {
        moveFrame(currentFrame + 1);
    }

    public void prevFrame()
    {
        moveFrame(currentFrame - 1);
    }

    void moveFrame(int frameNum)
    {
        // Moves outside the range, onto unowned frames, or during edit mode are ignored.
        if (frameNum < 0 || frameNum >= framePlaces.Length || _dM.myPlayerData.myframes[frameNum] == 0 || editMode)
            return;
        currentFrame = frameNum;
        animalEventUIObj.SetActive(false);
        refreshFrameState();
        zoomIn();
        refreshAnimal();
        SoundPlay(SoundTarget.BtnSound);
    }

    public void zoomIn()
    {
        zoomOutMode = false;
        _panZoom.fixCamFlag = false;
        Transform frameTr = framePlaces[currentFrame].transform;
        // The camera is centered on the frame but keeps its own z. Its pan bounds come from the
        // frame's BoxCollider2D.
        _panZoom.transform.position = new Vector3(frameTr.position.x, frameTr.position.y, _panZoom.transform.position.z);
        _panZoom.UpdateBounds(framePlaces[currentFrame].GetComponent<BoxCollider2D>());
        _cameraZoom.SetOrthoSize(zoomInOrtho);
    }

    public void zoomOut()
    {
        // Only the ortho size changes; the camera position and bounds stay as they are.
        if (editMode || fishingMode)
            return;
        zoomOutMode = true;
        _cameraZoom.SetOrthoSize(zoomOutOrtho);
    }

    public void zoomInPos(Vector3 targetPos)
    {
        // Unlike zoomIn, this neither clears zoomOutMode nor updates the pan bounds.
        _panZoom.transform.position = new Vector3(targetPos.x, targetPos.y, _panZoom.transform.position.z);
        _cameraZoom.SetOrthoSize(zoomInPosOrtho);
    }

    public void zoomInFishing()
    {
        // Centers on the fishing cat at zoomInPosOrtho.
        zoomInPos(_fishingM.fishingCat.transform.position);
    }

    public void showFishingPanel()
    {
        _fishingM.fishingPanel.SetActive(true);
        animalEventUIObj.SetActive(false);
    }

    public void hideFishingPanel()
    {
        _fishingM.fishingPanel.SetActive(false);
    }

    //----------------------------------------------------------------- capture, pause, misc
    public void showCapturePanel()
    {
        capturePanel.SetActive(true);
    }

    public void shareCapture()
    {
        Texture2D screenShot = new Texture2D(Screen.width, Screen.height);
        // Copies the full screen from the active render target into the texture; Apply uploads the
        // pixels before they are shared.
        screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenShot.Apply();
        _firebaseM.ShareScreenShot(screenShot);
        // The ShareCapture achievement is counted right after the share call.
        addAchieve_cnt(AchieveTarget.ShareCapture);
        capturePanel.SetActive(false);
    }

    void OnApplicationPause(bool pauseFlag)
    {
        // On pause the server time is told first, and data is saved only while playing. On resume
        // the server time is told again.
        if (pauseFlag)
        {
            _dM.serverTime.OnPauseApp();
            if (currentGameState == 2)
                _dM.SaveJson();
        }
        else
            _dM.serverTime.OnFocusApp();
    }

    public void SoundPlay(SoundTarget target)
    {
        // The soundOn setting is checked only when a sound starts; stopping always works.
        if (_dM.myPlayerData.soundOn)
            soundSources[(int)target].Play();
    }

    public void SoundStop(SoundTarget target)
    {
        soundSources[(int)target].Stop();
    }

    public void ShowNoticeText(string msg)
    {
        // Turning the object off and on restarts it, so its OnEnable runs again even when a notice
        // is already showing.
        noticeObj.SetActive(false);
        noticeText.text = msg;
        noticeObj.SetActive(true);
    }

    public void cancelBuying()
    {
        buyingProcess = false;
        buyingProcessPanel.SetActive(false);
    }

    public void ReLoadScene()
    {
        // Reloads the scene by its name, so the name must match a scene in the build.
        SceneManager.LoadScene("PlayScene");
    }

    /// <summary>
    /// Alpha follows from + (to - from) * t / time each frame, for example 0 to 1 over 0.5 s gives
    /// 0.5 at t = 0.25. It ends at exactly to; a time of 0 or less sets to at once.
    /// </summary>
    public static IEnumerator FadeCanvas(CanvasGroup canvasGroup, float from, float to, float time)
    {
        for (float t = 0f; t < time; t += Time.deltaTime)
        {
            canvasGroup.alpha = Mathf.Lerp(from, to, t / time);
            yield return null;
        }
        canvasGroup.alpha = to;
    }
}
