/*
 * Copies localized strings from _dM.uILanguageData into UI Text components and into string arrays
 * held by MusicManager and SelectPreset, matching them by position. Each target array takes
 * strings in order from one source array, and some source arrays are shared across several targets
 * through a running index. The rest of the file declares the [System.Serializable] data shapes for
 * game content and the player's save state. PlayerData's constructor sets the starting values of a
 * new save.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LanguageMaster : MonoBehaviour
{
    /// <summary>
    /// set_language reads uILanguageData from here, so it must already be loaded before the call.
    /// </summary>
    public DataManager _dM;
    public MusicManager _musicM;
    public SelectPreset _selectPreset;
    /// <summary>
    /// Each Text array is filled by index, so the order of its entries must match the order of the
    /// strings in its data array.
    /// </summary>
    public Text[] login_panel_texts;
    public Text[] config_panel_texts;
    public Text[] share_panel_texts;
    public Text[] achieve_reward_panel_texts;
    public Text[] guide_panel_texts;
    public Text[] select_preset_panel_texts;
    public Text[] bannser_texts;
    public Text[] present_texts;

    public void set_language()
    {
        UILanguageData langData = _dM.uILanguageData;

        for(int i=0;i<login_panel_texts.Length;i++)
        {
            login_panel_texts[i].text = langData.login_panel[i];
        }
        for(int i=0;i<config_panel_texts.Length;i++)
        {
            config_panel_texts[i].text = langData.config_panel[i];
        }

        // music_list holds all composers first, then all titles. For example, with 3 composers and
        // 3 titles, the composers get entries 0–2 and the titles get entries 3–5. music_list must
        // hold at least as many strings as both arrays combined.
        int index = 0;
        for(int i=0;i<_musicM.BGMComposers_ko.Length;i++)
        {
            _musicM.BGMComposers_ko[i] = langData.music_list[index];
            index++;
        }
        for(int i=0;i<_musicM.BGMTitles_ko.Length;i++)
        {
            _musicM.BGMTitles_ko[i] = langData.music_list[index];
            index++;
        }

        for(int i=0;i<share_panel_texts.Length;i++)
        {
            share_panel_texts[i].text = langData.share_panel[i];
        }
        for(int i=0;i<achieve_reward_panel_texts.Length;i++)
        {
            achieve_reward_panel_texts[i].text = langData.achieve_reward_panel[i];
        }
        for(int i=0;i<guide_panel_texts.Length;i++)
        {
            guide_panel_texts[i].text = langData.guide_panel[i];
        }

        // select_preset is consumed in three consecutive runs: button texts, then select texts,
        // then panel Text components. For example, with sizes 2, 2 and 3, the runs use indices
        // 0–1, 2–3 and 4–6.
        index = 0;
        for(int i=0;i<_selectPreset.presetBtnTexts.Length;i++)
        {
            // This writes a string into the SelectPreset array element rather than setting a Text
            // component.
            _selectPreset.presetBtnTexts[i] = langData.select_preset[index];
            index++;
        }
        for(int i=0;i<_selectPreset.presetSelectTexts.Length;i++)
        {
            _selectPreset.presetSelectTexts[i] = langData.select_preset[index];
            index++;
        }
        for(int i=0;i<select_preset_panel_texts.Length;i++)
        {
            select_preset_panel_texts[i].text = langData.select_preset[index];
            index++;
        }

        for(int i=0;i<bannser_texts.Length;i++)
        {
            bannser_texts[i].text = langData.banners[i];
        }
        // A null slot is skipped, but i still advances, so cash_store[i] stays aligned with slot i
        // and the string for a null slot goes unused.
        for(int i=0;i<present_texts.Length;i++)
        {
            if(present_texts[i] != null)
            {
                present_texts[i].text = langData.cash_store[i];
            }
        }
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}

/// <summary>
/// Holds the localized string arrays for each panel. set_language reads login_panel, music_list,
/// config_panel, share_panel, achieve_reward_panel, guide_panel, select_preset, banners and
/// cash_store.
/// </summary>
[System.Serializable]
public class UILanguageData
{
    public int version;
    public string[] login_panel;
    public string[] music_list;
    public string[] config_panel;
    public string[] present_msg;
    public string[] notice_msg;
    public string[] share_panel;
    public string[] achieve_reward_panel;
    public string[] guide_panel;
    public string[] select_preset;
    public string[] event_manager;
    public string[] fishing;
    public string[] banners;
    public string[] cash_store;
    public string[] hints;
    public string[] pushs;
}

[System.Serializable]
public class FoodInform
{
    public int food_num;
    public int strength;
    public string name;
}

/// <summary>
/// Holds the food definitions together with the dialog lines for good food, bad food and no food.
/// </summary>
[System.Serializable]
public class FoodInformData
{
    public int version;
    public string[] good_food_dialogs;
    public string[] bad_food_dialogs;
    public string nothing_dialog;
    public FoodInform[] foodInforms;
}

[System.Serializable]
public class Dialog
{
    public string contents;
    public string reply;
    public int showImage;
}

[System.Serializable]
public class TalkInform
{
    public int talk_num;
    public int animal_num;
    public string[] talks;
}

[System.Serializable]
public class TalkInformData
{
    public int version;
    public TalkInform[] talkInforms;
}

/// <summary>
/// Each event links an animal, a present and an ordered list of Dialog entries.
/// </summary>
[System.Serializable]
public class EventInform
{
    public int event_num;
    public int animal_num;
    public int present_num;
    public string present_name;
    public List<Dialog> dialogs;
}

[System.Serializable]
public class EventInformData
{
    public int version;
    public EventInform[] eventInforms;
}

/// <summary>
/// Records progress toward one achievement: the achievement targeted, an array position and the
/// amount reached so far.
/// </summary>
[System.Serializable]
public class SavedAchieve
{
    public int target_achieve;
    public int target_array_num;
    public int current_amount;
}

[System.Serializable]
public class AchieveInform
{
    public int achieve_num;
    public int target_amount;
    public string achieve_text;
    public int reward_gold;
}

[System.Serializable]
public class AchieveInformData
{
    public int version;
    public AchieveInform[] achieveInforms;
}

/// <summary>
/// Holds a placed decoration. The constructor sets placed_frame to -1 instead of the default 0,
/// which keeps it outside the valid array indexes.
/// </summary>
[System.Serializable]
public class SavedDeco
{
    public int deco_seq;
    public int deco_id;
    public int color_id;
    public int placed_frame;
    public SavedDeco(int m_deco_seq, int m_deco_id, int m_color_id)
    {
        deco_seq = m_deco_seq;
        deco_id = m_deco_id;
        color_id = m_color_id;
        placed_frame = -1;
    }
}

[System.Serializable]
public class SavedPlant : System.ICloneable
{
    public int plant_seq;
    public int plant_id;
    public int color_id;
    public int size_level;
    public int grow_level;
    public int water_status;
    public int placed_frame;
    public float placed_x;
    public float placed_y;
    public string cycle_time;
    public bool flip_flag;

    /// <summary>
    /// A new plant starts at grow_level 0 with water_status 80, placed_frame -1 and no flip.
    /// placed_x and placed_y stay at their default of 0.
    /// </summary>
    public SavedPlant(int m_plant_seq, int m_plant_id, int m_color_id, int m_size, string m_cycle)
    {
        plant_seq = m_plant_seq;
        plant_id = m_plant_id;
        color_id = m_color_id;
        grow_level = 0;
        water_status = 80;
        placed_frame = -1;
        size_level = m_size;
        flip_flag = false;
        cycle_time = m_cycle;
    }

    /// <summary>
    /// The constructor call only creates the object, and Copy then overwrites its fields. Copy does
    /// not set placed_x or placed_y, so the clone keeps 0 for both.
    /// </summary>
    public object Clone()
    {
        SavedPlant newData = new SavedPlant(0, 0, 0, 0, cycle_time);
        this.Copy(newData);
        return newData;
    }

    public void Copy(SavedPlant newCopy)
    {
        newCopy.plant_seq = plant_seq;
        newCopy.plant_id = plant_id;
        newCopy.color_id = color_id;
        newCopy.grow_level = grow_level;
        newCopy.water_status = water_status;
        newCopy.placed_frame = placed_frame;
        newCopy.size_level = size_level;
        newCopy.flip_flag = flip_flag;
        newCopy.cycle_time = cycle_time;
    }
    
    /// <summary>
    /// A water_status of 0 blocks completion no matter the grow_type. For grow_type 0, the level
    /// from PlantManager.getGrowLevel must be at least 2. For example, a level of 1 gives false and
    /// a level of 2 gives true. Any other grow_type returns true once the plant has water.
    /// </summary>
    public bool checkGrowthEnd(int grow_type)
    {
        if(water_status == 0)
        {
            return false;
        }
        if(grow_type == 0)
        {
            if(PlantManager.getGrowLevel(this) < 2)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            return true;
        }
    }
}

[System.Serializable]
public class SavedWeeds
{
    public int weeds_seq;
    public int weeds_id;
    public int placed_frame;
    public float placed_x;
    public float placed_y;
    public bool seed_flag;
}

/// <summary>
/// The present array is created by its field initializer, so every AnimalData has three flags, all
/// false at the start.
/// </summary>
[System.Serializable]
public class AnimalData
{
    public int visit_cnt;
    public int heart_cnt;
    public bool new_flag;
    public bool[] present = new bool[3];
    public string present_date;
}

[System.Serializable]
public class PresetPlants
{
    public SavedPlant[] plants;
}

[System.Serializable]
public class InAppInform
{
    public string purchase_id;
    public string product_id;
    public string purchase_date;
    public InAppInform(string m_purchase_id, string m_product_id, string m_now_date)
    {
        purchase_id = m_purchase_id;
        product_id = m_product_id;
        purchase_date = m_now_date;
    }
}

/// <summary>
/// The full save state of one player, including placed objects, per-animal data, inventories,
/// settings flags and sequence counters.
/// </summary>
[System.Serializable]
public class PlayerData
{
    public string user_id;
    public List<SavedPlant> savedPlants;
    public List<SavedWeeds> savedWeeds;
    public List<SavedDeco> savedDecos;

    public int[] myframes;
    public AnimalData[] myAnimals;
    public List<SavedAchieve> myAchieves;
    public int[] myFoodCnt;
    public bool[] inapp_package_purchased;
    public string[] ads_next_times;
    public List<InAppInform> inappList;

    public int gold;
    public int worm_cnt;
    public int achieve_complete_cnt;
    public int last_plant_seq;
    public int last_wild_seq;
    public int last_deco_seq;
    public int selected_preset_num;
    public int daily_index;
    public int seed_spawn_cnt;
    public bool soundOn;
    public bool musicOn;
    public bool statusOn;
    public bool endingFlag;
    public bool chunbongFlag;
    public bool reviewFlag;
    public string last_stamp_date;
    public string last_cycle_time;
    public string first_start_time;

    /// <summary>
    /// A new save starts with 3000 gold and sound and music on. It has fixed-size arrays: 20
    /// frames, 30 food counts, 10 package flags and 9 ad times, with each ad time starting as null.
    /// </summary>
    public PlayerData()
    {
        gold = 3000;
        soundOn = true;
        musicOn = true;
        myframes = new int[20];
        myFoodCnt = new int[30];
        inapp_package_purchased = new bool[10];
        ads_next_times = new string[9];
        // Each of the 20 AnimalData slots is constructed here, so code indexing myAnimals never
        // finds a null entry in a new save.
        myAnimals = new AnimalData[20];
        for(int i=0;i<myAnimals.Length;i++)
        {
            myAnimals[i] = new AnimalData();
        }
        savedPlants = new List<SavedPlant>();
        savedWeeds = new List<SavedWeeds>();
        savedDecos = new List<SavedDeco>();
        myAchieves = new List<SavedAchieve>();
        inappList = new List<InAppInform>();
        // Only frame 0 starts set to 1. The other 19 frames stay at 0.
        myframes[0] = 1;
        // Set to -1 instead of 0 so that it does not match preset index 0.
        selected_preset_num = -1;
        seed_spawn_cnt = 0;
    }
}

/// <summary>
/// UserData is not marked [System.Serializable]. ToDictionary gives its data as a map with the keys
/// "name" and "email", and a value can be null if it was passed in as null.
/// </summary>
public class UserData
{
    public string name;
    public string email;

    public UserData(string name, string email)
    {
        this.name = name;
        this.email = email;
    }

    public Dictionary<string, object> ToDictionary()
    {
        var result = new Dictionary<string, object>
        {
            {"name", name },
            {"email", email }
        };

        return result;
    }
}

[System.Serializable]
public class PlantInform
{
    public int plant_id;
    public int size;
    public int color_cnt;
    public int grow_type;
    public int deco_num;
    public int price;
    public int epic_num;
    public string name_ko;
    public string name_en;
}

[System.Serializable]
public class PlantInformData
{
    public int version;
    public PlantInform[] plants;
}

[System.Serializable]
public class AnimalInformData
{
    public int version;
    public AnimalInform[] animals;
}

[System.Serializable]
public class AnimalInform
{
    public int animal_num;
    public string name;
    public string hello;
    public int target_plant_seq;
    public string[] present_names;
    public int[] favorite_foods;
    public int[] hate_foods;
}
