/*
 * Keeps the player's save data and the language-specific game tables, and gives the other managers
 * the queries and changes they make on them. LoginAnonymous and checkPlayerLoginState lead into
 * loadPlayerData. In local mode (loginState 4) it reads or creates playerdata.json on the device.
 * Otherwise it asks the realtime database for the Firebase user's record, and SetUserData takes a
 * record string and finishes the login check. SaveJson writes myPlayerData back to the same store,
 * LoadJson fills the read-only tables that the plant, animal, food, talk, event and achievement
 * helpers index by id, and the timed checks compare stored ToString timestamps with
 * serverTime.Now.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Random = UnityEngine.Random;

public class DataManager : MonoBehaviour
{
    public ServerTime serverTime;
    public MyLittleTManager _myLittleT;
    public RealtimeDatabase _rtDB;
    public Firebase1N1Manager _firebaseM;
    public LanguageMaster _languageM;
    public PlantManager _plantM;
    public Purchaser _purchaser;

    static DataManager Instance;

    /// <summary>
    /// The game's only mutable save state. The helpers below read and change it in place, and
    /// SaveJson serializes it whole with JsonUtility, so its fields must be types JsonUtility can
    /// serialize.
    /// </summary>
    public PlayerData myPlayerData;
    public PlantInformData plantInformData;
    public EventInformData eventInformData;
    public FoodInformData foodInformData;
    public TalkInformData talkInformData;
    public AnimalInformData animalInformData;
    public UILanguageData uILanguageData;
    public AchieveInformData achieveInformData;

    /// <summary>
    /// SetPreset adds these preset SavedPlant objects to savedPlants as they are and changes their
    /// seq and cycle_time.
    /// </summary>
    public PresetPlants[] presetPlants;

    /// <summary>
    /// Only 4 gets its own branch in this class; every other value takes the Firebase path.
    /// </summary>
    public int loginState;//0=none 1=google 2=facebook 3=apple 4=just anonymous

    public void AddIapInform(string m_purchase_id, string m_product_id)
    {
        // The purchase is stamped with the device clock, not serverTime, and stays only in memory
        // until SaveJson runs.
        InAppInform newIapItem = new InAppInform(m_purchase_id, m_product_id, DateTime.Now.ToString());
        myPlayerData.inappList.Add(newIapItem);
        // The store purchase is confirmed only after the item is in inappList.
        _purchaser.ConfirmPendingPurchase(newIapItem.product_id);
    }

    public void LoginAnonymous()
    {
        // On a macOS editor or player, Firebase is skipped. Login=4 is stored so
        // checkPlayerLoginState can restore local mode later, the fixed user id "test" is used,
        // and success is reported right away.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
        {
            PlayerPrefs.SetInt("Login", 4);
            loginState = 4;
            myPlayerData.user_id = "test";
            _myLittleT.loginSuccess();
        }
        else
        {
            // On other platforms the anonymous Firebase login is started, and its result is
            // handled by Firebase1N1Manager.
            _firebaseM.anounymousLogin();
        }
    }

    /// <summary>
    /// Wipes the account. For local mode it deletes the save file. Otherwise it removes the user's
    /// remote data and then the auth. It then clears every PlayerPrefs key, including Login, and
    /// quits, so the next launch starts as a new player.
    /// </summary>
    public void DataInit()
    {
        if (loginState == 4)
        {
            string path = Application.persistentDataPath + "/playerdata.json";
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
        else
        {
            // The user id is read for the data removal before RemoveAuth is called.
            _rtDB.RemoveUserData(_firebaseM.getUserID());
            _firebaseM.RemoveAuth();
        }
        PlayerPrefs.DeleteAll();
        Application.Quit();
    }

    public void checkPlayerLoginState()
    {
        // In local mode the Login key must exist. Without it the player is reported as not logged
        // in.
        if (loginState == 4)
        {
            if (!PlayerPrefs.HasKey("Login"))
            {
                _myLittleT.checkCompletePlayerLoginState(false);
                return;
            }
            // Restores the stored login mode before loading.
            loginState = PlayerPrefs.GetInt("Login");
            loadPlayerData();
            return;
        }
        else if (_firebaseM.user == null || _firebaseM.user.UserId == null || _firebaseM.user.UserId == "")
        {
            _myLittleT.checkCompletePlayerLoginState(false);
            return;
        }
        loadPlayerData();
    }

    public void loadPlayerData()
    {
        // On macOS, local mode is forced whatever loginState was.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
        {
            loginState = 4;
        }
        // While server time is flagged offline, nothing is loaded. A notice is shown, network time
        // is requested again, and the game goes back to state 0 with the tap-to-start object
        // shown, so the player has to start again.
        if (serverTime.offlineFlag)
        {
            _myLittleT.ShowNoticeText("네트워크가 불안정 합니다. 잠시후 다시 시도해주세요.");
            serverTime.GetNetworkTime();
            _myLittleT.currentGameState = 0;
            _myLittleT.taptoStartObj.SetActive(true);
            return;
        }
    if (loginState == 4)
        {
            // On first run the file doesn't exist yet, so the in-memory default myPlayerData is
            // written to create it. Later runs read it back.
            string path = Application.persistentDataPath + "/playerdata.json";
            if (File.Exists(path))
            {
                string strJson = File.ReadAllText(path);
                myPlayerData = JsonUtility.FromJson<PlayerData>(strJson);
            }
            else
            {
                string strJson = JsonUtility.ToJson(myPlayerData);
                File.WriteAllText(path, strJson);
            }
            _myLittleT.checkCompletePlayerLoginState(true);
            return;
        }

        // Reads the user's record from the database and ends there. Completion of the login check
        // is not reported in this method.
        _rtDB.ReadUserData(_firebaseM.user.UserId);
    }

    public void SetUserData(string user_json_data)
    {

        // The literal "failed" reloads the scene instead of going on with the login.
        if (user_json_data == "failed")
        {
            _myLittleT.ReLoadScene();
            return;
        }

        // A null or "null" record means this user has no saved data yet, so a fresh PlayerData is
        // started under the Firebase id.
        if (user_json_data == null || user_json_data == "null")
        {
            myPlayerData = new PlayerData();
            myPlayerData.user_id = _firebaseM.user.UserId;
            _myLittleT.checkCompletePlayerLoginState(true);
            return;
        }

        myPlayerData = JsonUtility.FromJson<PlayerData>(user_json_data);
        // A stored record with an empty id is given the current Firebase id.
        if (myPlayerData.user_id == "")
        {
            myPlayerData.user_id = _firebaseM.user.UserId;
        }
        _myLittleT.checkCompletePlayerLoginState(true);
    }

    public void LoadJson()
    {
        // The folder is "ko/" only for a Korean system language and "en/" for every other one. For
        // example, a Korean system loads Resources/ko/plant_inform.
        string locationPath = "en/";
        if (Application.systemLanguage == SystemLanguage.Korean)
            locationPath = "ko/";
        TextAsset loadJson = Resources.Load(locationPath + "plant_inform") as TextAsset;
        // Each table is first set to a new empty instance, so a missing asset leaves an empty
        // table rather than the previous data.
        plantInformData = new PlantInformData();
        if (loadJson != null)
        {
            plantInformData = JsonUtility.FromJson<PlantInformData>(loadJson.ToString());
        }
        else
            Debug.Log("No plant_inform Data!!!");

        loadJson = Resources.Load(locationPath + "event") as TextAsset;
        eventInformData = new EventInformData();
        if (loadJson != null)
        {
            eventInformData = JsonUtility.FromJson<EventInformData>(loadJson.ToString());
        }
        else
            Debug.Log("No event_inform Data!!!");

        loadJson = Resources.Load(locationPath + "food_inform") as TextAsset;
        foodInformData = new FoodInformData();
        if (loadJson != null)
        {
            foodInformData = JsonUtility.FromJson<FoodInformData>(loadJson.ToString());
        }
        else
            Debug.Log("No FoodInformData!!!");

        loadJson = Resources.Load(locationPath + "talk_inform") as TextAsset;
        talkInformData = new TalkInformData();
        if (loadJson != null)
        {
            talkInformData = JsonUtility.FromJson<TalkInformData>(loadJson.ToString());
        }
        else
            Debug.Log("No TalkInformData!!!");

        loadJson = Resources.Load(locationPath + "animal_inform") as TextAsset;
        animalInformData = new AnimalInformData();
        if (loadJson != null)
        {
            animalInformData = JsonUtility.FromJson<AnimalInformData>(loadJson.ToString());
        }
        else
            Debug.Log("No AnimalInformData!!!");

        loadJson = Resources.Load(locationPath + "achieve_inform") as TextAsset;
        achieveInformData = new AchieveInformData();
        if (loadJson != null)
        {
            achieveInformData = JsonUtility.FromJson<AchieveInformData>(loadJson.ToString());
        }
        else
            Debug.Log("No AchieveInformData!!!");

        loadJson = Resources.Load(locationPath + "ui_language") as TextAsset;
        uILanguageData = new UILanguageData();
        if (loadJson != null)
        {
            uILanguageData = JsonUtility.FromJson<UILanguageData>(loadJson.ToString());
        }
        else
            Debug.Log("No UILanguageData!!!");

        // Called after every table has been loaded, so it sees this run's uILanguageData.
        _languageM.set_language();

    }

    public void SaveJson()
    {
        // Nothing is saved before the player has an id or while the freeze panel is shown.
        if (myPlayerData.user_id == "" || myPlayerData.user_id == null || _myLittleT.freezeGamePanel.activeSelf)
            return;
        if (loginState != 4)
        {
            // Firebase mode writes the whole serialized PlayerData under the user's id. Local mode
            // overwrites the file.
            _rtDB.WriteUserData(_firebaseM.user.UserId, GetPlayerDataString());
        }
        else
        {
            string path = Application.persistentDataPath + "/playerdata.json";
            string strJson = JsonUtility.ToJson(myPlayerData);
            File.WriteAllText(path, strJson);
        }
        Debug.Log("Save Json!");
    }

    public string GetPlayerDataString()
    {
        return JsonUtility.ToJson(myPlayerData);
    }

    public DateTime[] getAdsTimes()
    {
        // Reads four slots, so ads_next_times must hold at least four entries.
        DateTime[] returnTimes = new DateTime[4];

        for (int i = 0; i < returnTimes.Length; i++)
        {
            // An empty slot is set to the current server time and stored back into myPlayerData.
            // ToString and Parse both use the current culture, so the stored strings parse back
            // only while that culture stays the same.
            if (myPlayerData.ads_next_times[i] == "" || myPlayerData.ads_next_times[i] == null)
                myPlayerData.ads_next_times[i] = serverTime.Now.ToString();
            returnTimes[i] = DateTime.Parse(myPlayerData.ads_next_times[i]);
        }
        return returnTimes;
    }

    public void SetAdsTime(int targetNum)
    {
        // Sets the slot to server time plus 7 minutes and saves right away. For example, at 10:00
        // the slot becomes 10:07.
        myPlayerData.ads_next_times[targetNum] = serverTime.Now.AddMinutes(7).ToString();
        SaveJson();
    }

    public int getLastFrameIndex()
    {
        int returnFrameIndex = -1;
        // Returns the first index from 0 to 12 whose myframes value is 0, or -1 when all 13 are
        // nonzero. myframes needs at least 13 entries.
        for (int i = 0; i < 13; i++)
        {
            if (myPlayerData.myframes[i] == 0)
            {
                returnFrameIndex = i;
                return returnFrameIndex;
            }
        }
        return returnFrameIndex;
    }

    public List<SavedDeco> getInvenDeco()
    {
        List<SavedDeco> returnList = new List<SavedDeco>();
        for (int i = 0; i < myPlayerData.savedDecos.Count; i++)
        {
            // The returned list holds the same entries as savedDecos, filtered to those with
            // placed_frame -1.
            if (myPlayerData.savedDecos[i].placed_frame == -1)//placedframe==-1 is it mean decos not placed!
            {
                returnList.Add(myPlayerData.savedDecos[i]);
            }
        }
        return returnList;
    }

    public List<SavedPlant> getInvenPlant()
    {
        List<SavedPlant> returnList = new List<SavedPlant>();
        for (int i = 0; i < myPlayerData.savedPlants.Count; i++)
        {
            // SavedPlant is a class (getPlant returns null), so the returned items are the same
            // objects as in savedPlants. Changing them changes the save data.
            if (myPlayerData.savedPlants[i].placed_frame == -1)//placedframe==-1 is it mean decos not placed!
            {
                returnList.Add(myPlayerData.savedPlants[i]);
            }
        }
        return returnList;
    }

    public SavedPlant getPlant(int plant_seq)
    {
        // Returns the first plant with this seq, or null if there is none.
        for (int i = 0; i < myPlayerData.savedPlants.Count; i++)
        {
            if (myPlayerData.savedPlants[i].plant_seq == plant_seq)
            {
                return myPlayerData.savedPlants[i];
            }
        }
        return null;
    }

    public int getPlantIndex(int plant_seq)
    {
        // Returns the index of the first plant with this seq in savedPlants, or -1 if there is
        // none.
        for (int i = 0; i < myPlayerData.savedPlants.Count; i++)
        {
            if (myPlayerData.savedPlants[i].plant_seq == plant_seq)
            {
                return i;
            }
        }
        return -1;
    }

    public int checkCycleTime()
    {
        // On the first call it stores the current time and returns 0.
        if (myPlayerData.last_cycle_time == "" || myPlayerData.last_cycle_time == null)
        {
            myPlayerData.last_cycle_time = serverTime.Now.ToString();
            return 0;
        }
        DateTime timeCheckAccount = DateTime.Parse(myPlayerData.last_cycle_time);
        TimeSpan ts = serverTime.Now - timeCheckAccount;
        int totalMinutes = (int)ts.TotalMinutes;

        // Once the elapsed time reaches the respawn interval, the stamp is reset to now, but the
        // full count is still returned for this call. For example, if the stamp is 10:00 and the
        // time is now 10:45, it returns 45.
        if (totalMinutes >= MyLittleTManager.WILD_RESPAWN_MINUTE)
        {
            myPlayerData.last_cycle_time = serverTime.Now.ToString();
        }

        // A negative span means the clock went back. The stamp is reset and 0 is returned.
        if (totalMinutes < 0)
        {
            myPlayerData.last_cycle_time = serverTime.Now.ToString();
            return 0;
        }

        return totalMinutes;
    }

    public int checkDate()
    {
        // Returns whole days since first start, with the part day cut off. For example, 1 day and
        // 23 hours gives 1. The first call stamps now and returns 0.
        if (myPlayerData.first_start_time == "" || myPlayerData.first_start_time == null)
        {
            myPlayerData.first_start_time = serverTime.Now.ToString();
            return 0;
        }
        DateTime timeCheckAccount = DateTime.Parse(myPlayerData.first_start_time);
        TimeSpan ts = serverTime.Now - timeCheckAccount;
        int totalDays = ts.Days;
        return totalDays;
    }

    public bool checkWildCnt(int placed_frame)
    {
        // Returns true while the frame holds fewer than WILD_CNT_MAX weeds.
        int chkCnt = 0;
        for (int i = 0; i < myPlayerData.savedWeeds.Count; i++)
        {
            if (myPlayerData.savedWeeds[i].placed_frame == placed_frame)
            {
                chkCnt++;
            }
        }
        if (chkCnt >= MyLittleTManager.WILD_CNT_MAX)
        {
            return false;
        }
        return true;
    }

    public void removeWeeds(int target_seq)
    {
        for (int i = 0; i < myPlayerData.savedWeeds.Count; i++)
        {
            if (myPlayerData.savedWeeds[i].weeds_seq == target_seq)
            {
                // Removes the matching weed from savedWeeds with List.Remove.
                myPlayerData.savedWeeds.Remove(myPlayerData.savedWeeds[i]);
            }
        }
    }

    public void checkGrowthTime()
    {
        for (int i = 0; i < myPlayerData.savedPlants.Count; i++)
        {
            // Plants with grow_type 1 are skipped by both the growth and the refresh passes.
            if (plantInformData.plants[myPlayerData.savedPlants[i].plant_id].grow_type != 1)
            {
                if (myPlayerData.savedPlants[i].placed_frame == -1)
                {
                    // A plant that isn't placed has its cycle restarted to now, so time spent in
                    // the inventory never counts as growth.
                    myPlayerData.savedPlants[i].cycle_time = serverTime.Now.ToString();
                }
                else
                {
                    DateTime timeCheckGrow = DateTime.Parse(myPlayerData.savedPlants[i].cycle_time);
                    TimeSpan ts = serverTime.Now - timeCheckGrow;
                    int totalMinutes = (int)ts.TotalMinutes;
                    if (totalMinutes >= 20)//20분마다 사이클 초기화
                    {
                        // Counts the whole 20-minute cycles passed and moves cycle_time forward by
                        // exactly that many, so leftover minutes carry over. Each cycle spends one
                        // water to add one grow_level, as far as the water lasts. For example, 47
                        // minutes with water 1 gives 2 cycles, cycle_time moves forward 40 minutes
                        // (7 left over), grow_level goes up 1 and water drops to 0.
                        int multipleNum = totalMinutes / 20;
                        DateTime resetTime = timeCheckGrow.AddMinutes(multipleNum * 20);//20분마다 사이클 초기화
                        myPlayerData.savedPlants[i].cycle_time = resetTime.ToString();
                        if (myPlayerData.savedPlants[i].water_status >= multipleNum)
                        {
                            myPlayerData.savedPlants[i].grow_level += multipleNum;
                            myPlayerData.savedPlants[i].water_status -= multipleNum;
                        }
                        else
                        {
                            myPlayerData.savedPlants[i].grow_level += myPlayerData.savedPlants[i].water_status;
                            myPlayerData.savedPlants[i].water_status = 0;
                        }
                        // The plant's view is refreshed only when at least one cycle has passed.
                        _plantM.UpdatePlant(myPlayerData.savedPlants[i]);
                    }
                }
            }
        }
    }

    public void updatePlantState()
    {
        for (int i = 0; i < myPlayerData.savedPlants.Count; i++)
        {
            if (plantInformData.plants[myPlayerData.savedPlants[i].plant_id].grow_type != 1)
            {
                if (myPlayerData.savedPlants[i].placed_frame != -1)
                {
                    // Refreshes the view of each placed plant without changing its data.
                    _plantM.UpdatePlant(myPlayerData.savedPlants[i]);
                }
            }
        }
    }

    public void revivePlant(int target_seq)
    {
        for (int i = 0; i < myPlayerData.savedPlants.Count; i++)
        {
            if (myPlayerData.savedPlants[i].plant_seq == target_seq)
            {
                // Every plant with this seq gets water_status 36. Nothing is saved here.
                myPlayerData.savedPlants[i].water_status = 36;
            }
        }
    }

    public void removePlant(int target_seq)
    {
        for (int i = 0; i < myPlayerData.savedPlants.Count; i++)
        {
            if (myPlayerData.savedPlants[i].plant_seq == target_seq)
            {
                // Removes the plant from the save data and destroys its object in the scene.
                myPlayerData.savedPlants.Remove(myPlayerData.savedPlants[i]);
                _plantM.DestroyPlant(target_seq);
            }
        }
    }



    public void AddAnimalVisit(int target_animal)
    {
        // The check runs before the count goes up, so the new-animal panel is shown only on the
        // first visit.
        if (myPlayerData.myAnimals[target_animal].visit_cnt == 0)
        {
            //최초 출현시 새로다른 집사 fancy up
            _plantM._mylittleManager.showNewAnimalPanel(target_animal);
        }
        myPlayerData.myAnimals[target_animal].visit_cnt += 1;
    }

    /// <summary>
    /// Returns indexes into savedPlants, not plant seqs, of the placed plants whose table epic_num
    /// equals the animal's number.
    /// </summary>
    private List<int> activeAnimalPlant(int targetAnimal)
    {
        List<int> returnList = new List<int>();
        for (int i = 0; i < myPlayerData.savedPlants.Count; i++)
        {
            if (plantInformData.plants[myPlayerData.savedPlants[i].plant_id].epic_num == targetAnimal)//plant has epic_num==animalNum? returnIndex
            {
                if ((myPlayerData.savedPlants[i].placed_frame > -1) )
                {
                    returnList.Add(i);
                }
            }
        }
        return returnList;
    }

    public List<int> getVisitedAnimalNumArray()
    {
        List<int> returnArray = new List<int>();
        // Starts at index 1, so animal 0 is never included. An animal counts only if it has
        // visited at least once and at least one matching plant is placed.
        for (int i = 1; i < myPlayerData.myAnimals.Length; i++)
        {
            if (myPlayerData.myAnimals[i].visit_cnt > 0 && activeAnimalPlant(i).Count > 0)
            {
                returnArray.Add(i);
            }
        }
        return returnArray;
    }

    public int[] GetPresentNum()
    {
        // Returns {animal, present slot}, or {-1, -1} when no present is left to give.
        int[] returnNum = new int[2];
        List<int> randomArray = getVisitedAnimalNumArray();
        returnNum[0] = -1;
        returnNum[1] = -1;
        if (randomArray.Count > 0)
        {
            // Walks backwards so that RemoveAt doesn't shift the entries that haven't been checked
            // yet. Animals whose three presents are all taken are dropped.
            for (int i = randomArray.Count - 1; i >= 0; i--)
            {
                if (myPlayerData.myAnimals[randomArray[i]].present[0] &&
                myPlayerData.myAnimals[randomArray[i]].present[1] &&
                myPlayerData.myAnimals[randomArray[i]].present[2])
                {
                    randomArray.RemoveAt(i);
                }
            }
            if (randomArray.Count == 0)
                return returnNum;
            returnNum[0] = randomArray[UnityEngine.Random.Range(0, randomArray.Count)];
            // Random.Range with ints leaves out the max, so the slot is 0, 1 or 2. If that slot is
            // taken, the first open slot is used in the order 0, 1, 2. For example, with present =
            // {true, false, true} and a draw of 2, the result is slot 1. Each animal left has an
            // open slot, so slot 1 of the result is always set once an animal is picked.
            int randomNum = UnityEngine.Random.Range(0, 3);
            if (!myPlayerData.myAnimals[returnNum[0]].present[randomNum])
            {
                returnNum[1] = randomNum;
            }
            else if (!myPlayerData.myAnimals[returnNum[0]].present[0])
            {
                returnNum[1] = 0;
            }
            else if (!myPlayerData.myAnimals[returnNum[0]].present[1])
            {
                returnNum[1] = 1;
            }
            else if (!myPlayerData.myAnimals[returnNum[0]].present[2])
            {
                returnNum[1] = 2;
            }
        }
        return returnNum;
    }

    public void SetPreset(int targetNum)
    {
        myPlayerData.selected_preset_num = targetNum;
        // Gives the preset plants seqs 0 to n-1 and leaves last_plant_seq at n-1. The existing
        // savedPlants are not cleared. For example, after a 3-plant preset, AddPackage's
        // pre-increment gives the next plant seq 3.
        for (int i = 0; i < presetPlants[targetNum].plants.Length; i++)
        {
            presetPlants[targetNum].plants[i].plant_seq = i;
            presetPlants[targetNum].plants[i].cycle_time = serverTime.Now.ToString();
            myPlayerData.last_plant_seq = i;
            myPlayerData.savedPlants.Add(presetPlants[targetNum].plants[i]);
            _plantM.CreatePlant(presetPlants[targetNum].plants[i], true);
        }
    }

    public void AddPackage(PackageSet[] packageSets)
    {
        for (int i = 0; i < packageSets.Length; i++)
        {
            // Each plant takes the next seq, gets its size from the plant table, and starts its
            // cycle at the current time. The plants are added only to the data here, with no
            // CreatePlant call.
            SavedPlant newPlant = new SavedPlant(++myPlayerData.last_plant_seq, packageSets[i].plant_id, packageSets[i].color_id,
                    plantInformData.plants[packageSets[i].plant_id].size, serverTime.Now.ToString());
            myPlayerData.savedPlants.Add(newPlant);
        }
    }

    public bool addAchieve(int targetNum)
    {
        // Only the first five myAchieves slots are checked, so the list needs at least five
        // entries. The first matching slot is counted up, and true means it has reached the
        // table's target_amount. false is returned when it hasn't yet or when no slot matches.
        for (int i=0;i<5;i++)
        {
            if (myPlayerData.myAchieves[i].target_achieve == targetNum)
            {
                myPlayerData.myAchieves[i].current_amount += 1;
                if (myPlayerData.myAchieves[i].current_amount>= achieveInformData.achieveInforms[myPlayerData.myAchieves[i].target_achieve].target_amount)
                {
                    return true;//달성 성공
                }
                return false;//미달성
            }
        }
        return false;
    }

    public bool addAchieve(int targetNum, int gubunNum)
    {
        for (int i = 0; i < 5; i++)
        {
            // Same as the one-argument form, but the slot's target_array_num must also match.
            if (myPlayerData.myAchieves[i].target_achieve == targetNum 
                && myPlayerData.myAchieves[i].target_array_num == gubunNum)
            {
                myPlayerData.myAchieves[i].current_amount += 1;
                if (myPlayerData.myAchieves[i].current_amount >= achieveInformData.achieveInforms[myPlayerData.myAchieves[i].target_achieve].target_amount)
                {
                    return true;//달성 성공
                }
                return false;//미달성
            }
        }
        return false;
    }

    public bool checkAchieveGetReward()
    {
        // Returns true if any of the first five slots has reached its target.
        for (int i = 0; i < 5; i++)
        {
            if (myPlayerData.myAchieves[i].current_amount >= achieveInformData.achieveInforms[myPlayerData.myAchieves[i].target_achieve].target_amount)
                return true;
        }
        return false;
    }

    public void setAllAchieve()//새로만들어질때 최초 지정
    {
        // Adds one entry for each table index from 0 to Length-2, so the last table entry is left
        // out. Ids 17 and up get array number 1. For example, a table of 20 gives ids 0 to 18, and
        // 17 and 18 get 1.
        for (int i = 0; i < (achieveInformData.achieveInforms.Length-1); i++)
        {
            SavedAchieve newAchieve = new SavedAchieve();
            newAchieve.current_amount = 0;
            newAchieve.target_array_num = 0;
            newAchieve.target_achieve = i;
            if (i >= 17)
            {
                newAchieve.target_array_num = 1;
            }
            myPlayerData.myAchieves.Add(newAchieve);
        }
    }

    /// <summary>
    /// The array number depends on the type: 15 draws 0 to 4, 17 and above draw 1 to 11, and all
    /// others use 0. Nothing is added when the draw gives -1.
    /// </summary>
    public void enqueueAchieve()
    {
        int selectAchieveNum = getNotPlacedAchieveNum();
        // -1 means the random search found no id that isn't already in myAchieves.
        if (selectAchieveNum == -1)
            return;
        SavedAchieve newAchieve = new SavedAchieve();
        newAchieve.current_amount = 0;
        if (selectAchieveNum == 15)//unigue
        {
            newAchieve.target_array_num = UnityEngine.Random.Range(0, 5);
        }else if (selectAchieveNum >= 17)//client
        {
            newAchieve.target_array_num = UnityEngine.Random.Range(1, 12);
        }
        else
        {
            newAchieve.target_array_num = 0;
        }
        newAchieve.target_achieve = selectAchieveNum;
        myPlayerData.myAchieves.Add(newAchieve);
    }

    public int getNotPlacedAchieveNum()
    {
        int maxChk = 376;
        bool loopFlag = false;
        int returnNum = -1;
        for (int chkCnt = 0; chkCnt < maxChk; chkCnt++)
        {
            loopFlag = false;
            // Random.Range with ints leaves out the max, so the draws run from 1 to Length-2 and
            // never give id 0 or the last table entry. Because draws can repeat, it may return -1
            // after 376 tries even when unused ids are left.
            returnNum = UnityEngine.Random.Range(1, achieveInformData.achieveInforms.Length-1);

            for (int i = 0; i < myPlayerData.myAchieves.Count; i++)
            {
                if (returnNum == myPlayerData.myAchieves[i].target_achieve)
                {
                    loopFlag = true;
                    break;
                }
            }
            if (!loopFlag)
            {
                return returnNum;
            }
        }
        return -1;
    }

    public EventInform findEventInform(int animalNum, int presentNum)
    {
        EventInform findedInform=null;
        // Takes the first event matching both the animal and the present. It is null when none
        // matches.
        for (int i = 0; i < eventInformData.eventInforms.Length; i++)
        {
            if (eventInformData.eventInforms[i].animal_num == animalNum
                && eventInformData.eventInforms[i].present_num == presentNum
                )
            {
                findedInform = eventInformData.eventInforms[i];
                break;
            }
        }
        // For presentNum 4, entry 36 replaces the result whatever matched.
        if (presentNum == 4)
        {
            Debug.Log("Ending....");
            findedInform = eventInformData.eventInforms[36];
        }      
        return findedInform;
    }

    public int feedAnimal(int targetAnimal,int targetFood)
    {
        int returnStrength = 0;
        // A favorite food gives the food's strength.
        for (int i = 0; i < animalInformData.animals[targetAnimal].favorite_foods.Length; i++)
        {
            if (targetFood == animalInformData.animals[targetAnimal].favorite_foods[i])
            {
                returnStrength = foodInformData.foodInforms[targetFood].strength;
            }
        }
        // The hated list is checked second, so a food in both lists counts as hated (-1).
        for (int i = 0; i < animalInformData.animals[targetAnimal].hate_foods.Length; i++)
        {
            if (targetFood == animalInformData.animals[targetAnimal].hate_foods[i])
            {
                returnStrength = -1;
            }
        }
        // The food is used up whatever the result.
        myPlayerData.myFoodCnt[targetFood]--;
        // A liked food with hearts already at 12 or more leaves the hearts as they are and returns
        // strength+2. Otherwise the hearts are clamped to 0 to 12. For example, hearts 11 with
        // strength 3 becomes 12 and returns 3, and hearts 12 with strength 3 returns 5.
        if (returnStrength > 0 && myPlayerData.myAnimals[targetAnimal].heart_cnt >= 12)//friendship is already fill and return food good item
        {
            return returnStrength + 2;
        }
        myPlayerData.myAnimals[targetAnimal].heart_cnt = Mathf.Clamp( myPlayerData.myAnimals[targetAnimal].heart_cnt + returnStrength,0, 12);
        return returnStrength;
    }

    public int getTalkNum(int targetAnimal)
    {
        int startNum = 0, endNum = 0;
        // The first matching index becomes startNum and the last later match becomes endNum. This
        // assumes an animal's talks are listed next to each other. For example, matches at 4, 5
        // and 6 give a random index from 4 to 6, because Range with ints leaves out endNum+1.
        for (int i = 0; i < talkInformData.talkInforms.Length; i++)
        {
            if (talkInformData.talkInforms[i].animal_num == targetAnimal)
            {
                if (startNum == 0)
                {
                    startNum = i;
                }
                else
                {
                    endNum = i;
                }
            }
        }
        return UnityEngine.Random.Range(startNum, endNum+1);
    }

    public bool checkAnimalAppearable(int animalNum, SavedPlant target_plant)
    {
        bool returnFlag = false;
        int chkCnt = 0;

        // Animal 7 needs more than two plants in the target's frame with size_level 0. Animal 8
        // needs more than one with size_level 2. The target itself counts if it is in savedPlants,
        // and every other animal returns false.
        if (animalNum == 7)
        {
            for (int i = 0; i < myPlayerData.savedPlants.Count; i++)
            {
                if (myPlayerData.savedPlants[i].placed_frame == target_plant.placed_frame)
                {
                    if (myPlayerData.savedPlants[i].size_level == 0)
                        chkCnt++;
                }
            }
            if (chkCnt > 2)
            {
                returnFlag = true;
            }
        }
        else if (animalNum == 8)
        {
            for (int i = 0; i < myPlayerData.savedPlants.Count; i++)
            {
                if (myPlayerData.savedPlants[i].placed_frame == target_plant.placed_frame)
                {
                    if (myPlayerData.savedPlants[i].size_level == 2)
                        chkCnt++;
                }
            }
            if (chkCnt > 1)
            {
                returnFlag = true;
            }
        }

        return returnFlag;
    }

    public bool checkCanPlacePlant(int target_frame)
    {
        int chkCnt = 0;
        // Returns true while the frame holds fewer than MAX_FRAME_PLANT plants. Inventory plants
        // are in frame -1.
        for (int i = 0; i < myPlayerData.savedPlants.Count; i++)
        {
            if (myPlayerData.savedPlants[i].placed_frame == target_frame)
            {
                    chkCnt++;
            }
        }
        if (chkCnt >= MyLittleTManager.MAX_FRAME_PLANT)
        {
            return false;
        }
        return true;
    }

    public bool checkCanPlaceDeco(int target_frame)
    {
        int chkCnt = 0;
        // Same rule for decorations, checked against MAX_FRAME_DECO.
        for (int i = 0; i < myPlayerData.savedDecos.Count; i++)
        {
            if (myPlayerData.savedDecos[i].placed_frame == target_frame)
            {
                chkCnt++;
            }
        }
        if (chkCnt >= MyLittleTManager.MAX_FRAME_DECO)
        {
            return false;
        }
        return true;
    }
}
