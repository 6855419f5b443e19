/*
 * Builds, updates and removes the plant and decoration objects of a garden scene from saved player
 * data, and picks random animal variants. AllLoadPlant clears loadedPlant and starts two
 * coroutines that instantiate one placed plant or deco per frame. CreatePlant and CreateDeco
 * choose a prefab, parent it under a frame slot through SetPlantFrame or SetDecoFrame, and
 * register it in loadedPlant or loadedDeco. SetPlantInform turns a saved plant's growth and water
 * values into scale, sprite or mesh texture, and tint, and rebuilds the object when its texture no
 * longer matches. The two lists are the shared state that the update, edit-area, animator and
 * watering-time loops walk.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlantManager : MonoBehaviour
{
    public MyLittleTManager _mylittleManager;
    public DataManager _dataM;

    public EditManager _editM;

    public Sprite noCupTable;

    /// <summary>
    /// Indexed as [plant_id].plantSizes[size].plantColors[color_id]. SetPlantInform uses size 0 in
    /// growth stages 0 and 1 and size 1 after that, while the edit preview uses the last size.
    /// </summary>
    public PlantAllSprite[] plantAllSprites;

    public PlantSpriteClass[] decoAllSprites;

    public PlantSpriteClass[] presentAllSprites;

    /// <summary>
    /// Indexed by plant_id minus MyLittleTManager.STATUE_START_INDEX.
    /// </summary>
    public Sprite[] statueSprites;

    /// <summary>
    /// Children are used by index. Child 0 holds the cat variants as its children 1 to 3, child 2
    /// holds two variants that SetFlip toggles for plant 19, and child 11 holds the vison variants
    /// under its own child 1.
    /// </summary>
    public Transform animalGroupTr;

    public GameObject[] butterFlyPrefabs;
    public GameObject[] hummingBirdPrefabs;
    public GameObject[] decoObjPrefabs;
    public string[] decoNames;

    public GameObject[] plantObjPrefabs;

    public GameObject[] plantSpecialPrefabs;
    /// <summary>
    /// Indexed by the plant's deco_num from plantInformData when SetSpecial succeeds.
    /// </summary>
    public Sprite[] plantSpecialSprites;

    /// <summary>
    /// Each entry is the EditPlant on child 0 of a plant root, and that root is reached through
    /// transform.parent.
    /// </summary>
    public List<EditPlant> loadedPlant;

    public List<Deco> loadedDeco;

    public Vector3[] plantSpecialLocalPos;

    public Color littledryColor;
    public Color dryColor;

    public bool first_animalFlag;

    /// <summary>
    /// Records which cat or vison variant CatLoad and VisonLoad chose: 1, 2 or 3.
    /// </summary>
    public int catState;
    public int visonState;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Matches on plant_seq and applies the passed saved data, not the copy the EditPlant holds.
    /// </summary>
    public void UpdatePlant(SavedPlant targetPlant)//1029꽃들의 물상태를 업데이트해라
    {
        for (int a = 0; a < loadedPlant.Count; a++)
        {
            if (loadedPlant[a].myPlant.plant_seq == targetPlant.plant_seq)
            {
                SetPlantInform(targetPlant, loadedPlant[a].transform.parent.gameObject);
            }
        }
    }
    public void AllUpdatePlant()
    {
        // From the end: a plant rebuilt by SetPlantInform leaves the list and comes back last.
        for (int a = loadedPlant.Count - 1; a >= 0; a--)
        {
            SetPlantInform(loadedPlant[a].myPlant, loadedPlant[a].transform.parent.gameObject);
        }
    }
    /// <summary>
    /// Clearing only drops references; objects already in the scene are not destroyed here. Both
    /// coroutines then run side by side.
    /// </summary>
    public void AllLoadPlant()//1029처음 인트로진행시 ilc판을 로드해라
    {
        if (loadedPlant.Count > 0)
        {
            loadedPlant.Clear();
        }
        // introLoadComplete fires when this coroutine ends, whether or not AllLoadDeco has
        // finished.
        StartCoroutine(allLoadCoroutine());
        StartCoroutine(AllLoadDeco());
    }
    IEnumerator allLoadCoroutine()
    {
        List<SavedPlant> plants = _dataM.myPlayerData.savedPlants;
        for (int i = 0; i < plants.Count; i++)
        {
            // A placed_frame of -1 marks a plant that is not on any frame, so it is skipped.
            if (plants[i].placed_frame > -1)
            {
                // One plant is created per frame, so n placed plants take n frames before
                // introLoadComplete is called.
                yield return new WaitForEndOfFrame();
                // Passing allFlag as true keeps the saved frame and position instead of using the
                // current frame.
                CreatePlant(plants[i], true);
            }
        }

        _mylittleManager.introLoadComplete();

        yield break;
    }


    /// <summary>
    /// Does the same for decorations with CreateDeco; nothing waits for this coroutine to end.
    /// </summary>
    public IEnumerator AllLoadDeco()
    {
        List<SavedDeco> decos = _dataM.myPlayerData.savedDecos;
        for (int i = 0; i < decos.Count; i++)
        {
            if (decos[i].placed_frame > -1)
            {
                yield return new WaitForEndOfFrame();
                CreateDeco(decos[i], true);

            }
        }
        yield break;
    }
    public void DestroyPlant(int targetSeq)
    {
        for (int a = 0; a < loadedPlant.Count; a++)
        {
            if (loadedPlant[a].myPlant.plant_seq == targetSeq)
            {
                DestroyPlant(loadedPlant[a].transform.parent.gameObject);
            }
        }
    }

    /// <summary>
    /// Expects the plant root, whose child 0 carries the EditPlant. The list entry is removed at
    /// once, while Destroy takes effect at the end of the frame.
    /// </summary>
    public void DestroyPlant(GameObject targetPlant)
    {
        loadedPlant.Remove(targetPlant.transform.GetChild(0).GetComponent<EditPlant>());
        Destroy(targetPlant);
        return;
    }
    public void DestroyDeco(Deco targetDeco)
    {
        loadedDeco.Remove(targetDeco);
        Destroy(targetDeco.gameObject);
        return;
    }

    public GameObject CreatePlant(SavedPlant sPlant, bool allFlag)
    {
        GameObject PlantObj;
        // Prefab 1, with a sprite-based child 0, is used for ids 18, 19, 20, 28 and statues; every
        // other id gets prefab 0, with a mesh-based child 0. SetFlip and SetPlantInform branch on
        // the same ids to reach a SpriteRenderer or a MeshRenderer.
        if (sPlant.plant_id == 18 || sPlant.plant_id == 19 || sPlant.plant_id == 20 || sPlant.plant_id == 28 || sPlant.plant_id >= MyLittleTManager.STATUE_START_INDEX)
        {
            PlantObj = Instantiate(plantObjPrefabs[1]);
        }
        else
        {
            PlantObj = Instantiate(plantObjPrefabs[0]);
        }
        // Loading restores the saved frame. A new placement goes to the frame currently shown and
        // overwrites sPlant.placed_frame with that frame.
        if (allFlag)
        {
            SetPlantFrame(sPlant, PlantObj, sPlant.placed_frame, allFlag);

        }
        else
        {
            SetPlantFrame(sPlant, PlantObj, _mylittleManager.currentFrame, allFlag);
        }
        SetPlantInform(sPlant, PlantObj);
        SetFlip(sPlant, PlantObj);
        PlantObj.transform.GetChild(0).GetComponent<EditPlant>().Init(_mylittleManager, _editM, sPlant);
        this.loadedPlant.Add(PlantObj.transform.GetChild(0).GetComponent<EditPlant>());

        // Stretches children 1 (the EditArea, per SetPlantFrame) and 2 by plant id; ids not listed
        // keep the prefab scale.
        switch (sPlant.plant_id)
        {
            case 4:
            case 6:
            case 7:
                {
                    PlantObj.transform.GetChild(1).localScale = Vector3.one;
                    PlantObj.transform.GetChild(2).localScale = Vector3.one;
                }
                break;//6번세트
            case 5:
            case 8:
            case 9:
            case 10:
                {
                    PlantObj.transform.GetChild(1).localScale = new Vector3(1.2f, 1f, 1f);
                    PlantObj.transform.GetChild(2).localScale = new Vector3(1.2f, 1f, 1f);
                }
                break;//9번셋트
            case 18:
            case 23:
                {
                    PlantObj.transform.GetChild(1).localScale = new Vector3(2f, 1f, 1f);
                    PlantObj.transform.GetChild(2).localScale = new Vector3(2f, 1f, 1f);
                }
                break;
            case 19:
                {
                    PlantObj.transform.GetChild(1).localScale = new Vector3(3.6f, 1.63f, 1f);
                    PlantObj.transform.GetChild(2).localScale = new Vector3(3.6f, 1.63f, 1f);
                    PlantObj.transform.GetChild(1).localPosition = new Vector3(0f, 0.5f, 0.01f);
                }
                break;
        }


        return PlantObj;
    }
    public GameObject CreateDeco(SavedDeco sDeco, bool allFlag)
    {
        GameObject DecoObj;
        // deco_id 0 and 1 pick a prefab by color_id from their own arrays. Every other id indexes
        // decoObjPrefabs directly, so color_id is not read for those here.
        if (sDeco.deco_id == 0)
        {
            DecoObj = Instantiate(butterFlyPrefabs[sDeco.color_id]);
        }
        else if (sDeco.deco_id == 1)
        {
            DecoObj = Instantiate(hummingBirdPrefabs[sDeco.color_id]);
        }
        else
        {
            DecoObj = Instantiate(decoObjPrefabs[sDeco.deco_id]);
        }
        if (allFlag)
        {
            SetDecoFrame(sDeco, DecoObj, sDeco.placed_frame);

        }
        else
        {
            SetDecoFrame(sDeco, DecoObj, _mylittleManager.currentFrame);
        }
        DecoObj.GetComponent<Deco>().InitDeco(_mylittleManager, _editM, sDeco);
        loadedDeco.Add(DecoObj.GetComponent<Deco>());

        return DecoObj;
    }


    public void SetFlip(SavedPlant sPlant, GameObject targetPlant)
    {

        // Sprite plants mirror with flipX. Mesh plants turn child 0 by 180 degrees about y, which
        // mirrors the flat mesh.
        if (sPlant.plant_id == 18 || sPlant.plant_id == 19 || sPlant.plant_id == 20 || sPlant.plant_id == 28 || sPlant.plant_id >= MyLittleTManager.STATUE_START_INDEX)
        {
            targetPlant.transform.GetChild(0).GetComponent<SpriteRenderer>().flipX = sPlant.flip_flag;
        }
        else
        {

            if (sPlant.flip_flag)
            {
                targetPlant.transform.GetChild(0).localEulerAngles = new Vector3(0, 180, 0);
            }
            else
            {
                targetPlant.transform.GetChild(0).localEulerAngles = new Vector3(0, 0, 0);
            }

        }
        // Plant 19 also swaps which of the two children under animalGroupTr child 2 is active, so
        // that choice follows its flip.
        if (sPlant.flip_flag)
        {
            if (sPlant.plant_id == 19)
            {
                animalGroupTr.GetChild(2).GetChild(1).gameObject.SetActive(false);
                animalGroupTr.GetChild(2).GetChild(2).gameObject.SetActive(true);
            }
        }
        else
        {
            if (sPlant.plant_id == 19)
            {
                animalGroupTr.GetChild(2).GetChild(1).gameObject.SetActive(true);
                animalGroupTr.GetChild(2).GetChild(2).gameObject.SetActive(false);
            }
        }
    }
    public void SetDecoFrame(SavedDeco sDeco, GameObject targetDeco, int targetFrameNum)
    {
        // The saved record is overwritten with the frame given. Decos go under child 2 of the
        // frame slot, while plants go under child 1.
        sDeco.placed_frame = targetFrameNum;

        targetDeco.transform.parent = _mylittleManager.framePlaces[targetFrameNum].transform.GetChild(2);
    }
    public void SetPlantFrame(SavedPlant sPlant, GameObject targetPlant, int targetFrameNum, bool allFlag)
    {
        sPlant.placed_frame = targetFrameNum;

        // Setting parent keeps the world position, so the branches below set the position
        // explicitly.
        targetPlant.transform.parent = _mylittleManager.framePlaces[targetFrameNum].transform.GetChild(1);

        if (allFlag)
        {

            // Restores the saved world position. z is derived from y, so placed_y 10 gives z 2 and
            // depth follows height.
            targetPlant.transform.position = new Vector3(sPlant.placed_x, sPlant.placed_y, sPlant.placed_y * 0.2f);


            targetPlant.transform.GetChild(1).GetComponent<EditArea>().hideArea();
        }
        else
        {

            // A new plant appears at a fixed local spot with its edit area shown.
            targetPlant.transform.localPosition = new Vector3(0, 2.3f, -30f);

            targetPlant.transform.GetChild(1).gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Each growth stage takes 6 units at size_level 0, 9 at size_level 1 and 15 at any other size.
    /// For example, grow_level 14 at size 0 gives stage 14 / 6 = 2.
    /// </summary>
    public static int getGrowLevel(SavedPlant targetPlant)
    {
        int grow_level_unit = 15;
        if (targetPlant.size_level == 0)
        {
            grow_level_unit = 6;
        }
        else if (targetPlant.size_level == 1)
        {
            grow_level_unit = 9;
        }

        return (targetPlant.grow_level / grow_level_unit);
    }

    public void SetPlantInform(SavedPlant sPlant, GameObject targetPlant)//식물 겉면과 크기를 갱신
    {
        PlantInform myPInform = _dataM.plantInformData.plants[sPlant.plant_id];
        int spriteIndex = 1;
        float targetScale = 1;
        bool specialFlag = false;

        if (myPInform.grow_type == 0)
        {
            // Uses the same unit as getGrowLevel, because it is needed below for progress within
            // the stage.
            int grow_level_unit = 15;
            if (sPlant.size_level == 0)
            {
                grow_level_unit = 6;
            }
            else if (sPlant.size_level == 1)
            {
                grow_level_unit = 9;
            }
            int grow_level = getGrowLevel(sPlant);

            int grow_rate = 100;
            if (grow_level < 4)
            {
                // Progress through the current stage in percent. Size 0 with grow_level 14 gives
                // (14 % 6) / 6 = 0.33, so 33, and stage 2 then scales to 0.8 + 0.1 * 0.33 = 0.833.
                grow_rate = (int)((float)(sPlant.grow_level % grow_level_unit) / grow_level_unit * 100f);

                //꽃 봉오리
                if (grow_level == 0)
                {
                    // Scale rises from 0.4 toward 0.7 in stage 0 and reaches just under 1.0 by the
                    // end of stage 3.
                    targetScale = 0.4f + 0.3f * (grow_rate * 0.01f);
                    spriteIndex = 0;
                }
                else if (grow_level == 1) //1번 커진상태
                {
                    targetScale = 0.7f + 0.3f * (grow_rate * 0.01f);
                    spriteIndex = 0;
                }
                else if (grow_level == 2)  //2번 커진상태
                {
                    targetScale = 0.8f + 0.1f * (grow_rate * 0.01f);
                }
                else  //3번 커진상태
                {
                    targetScale = 0.9f + 0.1f * (grow_rate * 0.01f);
                }

            }
            else
            {
                // From stage 4 the scale stays 1 and the sprite index stays 1, unless SetSpecial
                // switches to the special sprite.
                specialFlag = SetSpecial(sPlant, targetPlant);
            }
            // Scale is set before the positioning below reads the renderer's bounds height.
            targetPlant.transform.GetChild(0).localScale = new Vector3(targetScale, targetScale, targetScale);
        }
        else if (myPInform.grow_type == 1)//석상 식물인경우
        {
            spriteIndex = 0;
            specialFlag = SetSpecial(sPlant, targetPlant);
        }

        // Statues return here, so they get neither the special sprite nor the water tint.
        if (sPlant.plant_id >= MyLittleTManager.STATUE_START_INDEX)//석상인 경우
        {
            targetPlant.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = statueSprites[sPlant.plant_id - MyLittleTManager.STATUE_START_INDEX];
            return;
        }

        if (specialFlag)//큰녀석인경우 + 물이있는 경우
        {
            // deco_num selects the special sprite; SetSpecial returns true only when it is above
            // 0.
            int dN = _dataM.plantInformData.plants[sPlant.plant_id].deco_num;
            if (sPlant.plant_id == 18 || sPlant.plant_id == 19 || sPlant.plant_id == 20 || sPlant.plant_id == 28)//스프라이트인 경우
            {
                targetPlant.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = plantSpecialSprites[dN];
            }
            else
            {
                // Mesh plants take the sprite's texture and rebuild the mesh from it. They also
                // get a random animation speed from 0.9 to 1.1 and are lifted by half their
                // rendered height.
                targetPlant.transform.GetChild(0).GetComponent<MeshRenderer>().materials[0].SetTexture("_MainTex", plantSpecialSprites[dN].texture);
                targetPlant.transform.GetChild(0).GetComponent<Foliage.Foliage2D>().RebuildMesh();
                targetPlant.transform.GetChild(0).GetComponent<Animator>().speed = Random.Range(0.9f, 1.1f);

                targetPlant.transform.GetChild(0).localPosition = new Vector3(0, (targetPlant.transform.GetChild(0).GetComponent<MeshRenderer>().bounds.size.y * 0.5f), 0);

            }
        }
        else
        {
            if (sPlant.plant_id == 18 || sPlant.plant_id == 19 || sPlant.plant_id == 20 || sPlant.plant_id == 28)
            {
                // color_id picks the variant within the size row that spriteIndex chose.
                targetPlant.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = plantAllSprites[sPlant.plant_id].plantSizes[spriteIndex].plantColors[sPlant.color_id];
            }
            else
            {
                if (targetPlant.transform.GetChild(0).GetComponent<MeshRenderer>().materials[0].GetTexture("_MainTex") == null)//제일 처음으로 생성된 녀석인 경우
                {
                    targetPlant.transform.GetChild(0).GetComponent<MeshRenderer>().materials[0].SetTexture("_MainTex", plantAllSprites[sPlant.plant_id].plantSizes[spriteIndex].plantColors[sPlant.color_id].texture);
                    targetPlant.transform.GetChild(0).GetComponent<Foliage.Foliage2D>().RebuildMesh();
                    targetPlant.transform.GetChild(0).GetComponent<Animator>().speed = Random.Range(0.9f, 1.1f);
                    if (sPlant.plant_id == 5)
                    {
                        // Plant 5 is lifted by 13 percent of its height instead of half, here and
                        // in the matching-texture branch below.
                        targetPlant.transform.GetChild(0).localPosition = new Vector3(0, (targetPlant.transform.GetChild(0).GetComponent<MeshRenderer>().bounds.size.y * 0.13f), 0);
                    }
                    else
                    {
                        targetPlant.transform.GetChild(0).localPosition = new Vector3(0, (targetPlant.transform.GetChild(0).GetComponent<MeshRenderer>().bounds.size.y * 0.5f), 0);
                    }
                }
                else//아닌경우
                {
                    if (targetPlant.transform.GetChild(0).GetComponent<MeshRenderer>().materials[0].GetTexture("_MainTex") != plantAllSprites[sPlant.plant_id].plantSizes[spriteIndex].plantColors[sPlant.color_id].texture)//아예 종류가 바뀌는 경우 - 생성 단계를 처음으로 돌린다.
                    {
                        // DestroyPlant removes this entry from loadedPlant and CreatePlant adds the
                        // new one at its end, which AllUpdatePlant's loop allows for.
                        DestroyPlant(targetPlant);
                        CreatePlant(sPlant, true);
                    }
                    else//같은 종류인경우 위치만 맞추면 돼
                    {
                        if (sPlant.plant_id == 5)
                        {
                            targetPlant.transform.GetChild(0).localPosition = new Vector3(0, ((targetPlant.transform.GetChild(0).GetComponent<MeshRenderer>().bounds.size.y) * 0.13f), 0);
                        }
                        else
                        {
                            targetPlant.transform.GetChild(0).localPosition = new Vector3(0, ((targetPlant.transform.GetChild(0).GetComponent<MeshRenderer>().bounds.size.y) * 0.5f), 0);
                        }
                    }
                }



            }



        }

        // Only grow_type 0 plants are tinted; grow_type 1 keeps its current color.
        if (_dataM.plantInformData.plants[sPlant.plant_id].grow_type == 0)
        {
            if (sPlant.water_status <= 0)
            {
                // Tints get darker as water_status falls: 0 or less is gray, up to 40 is dryColor,
                // and up to 80 is littledryColor. Above 80 the tint goes back to white.
                iTween.ColorTo(targetPlant.transform.GetChild(0).gameObject, Color.gray, 0.035f);
            }
            else if (sPlant.water_status <= 40)
            {
                iTween.ColorTo(targetPlant.transform.GetChild(0).gameObject, dryColor, 0.036f);
            }
            else if (sPlant.water_status <= 80)
            {
                iTween.ColorTo(targetPlant.transform.GetChild(0).gameObject, littledryColor, 0.037f);
            }
            else
            {
                iTween.ColorTo(targetPlant.transform.GetChild(0).gameObject, Color.white, 0.037f);
            }
        }

    }


    public void CatLoad()
    {
        // Random.Range with ints excludes 100. Values 74 to 99 (26 of 100) give state 1, 37 to 73
        // give state 2 and 0 to 36 give state 3. Guide mode forces 76, and so state 1.
        int catRand = Random.Range(0, 100);

        if (_mylittleManager.guideMode)
        {
            catRand = 76;
        }
        // Child 0 is switched on, and exactly one of its children 1 to 3 is left active.
        animalGroupTr.GetChild(0).gameObject.SetActive(true);
        if (catRand > 73)
        {
            catState = 1;
            animalGroupTr.GetChild(0).GetChild(1).gameObject.SetActive(true);
            animalGroupTr.GetChild(0).GetChild(2).gameObject.SetActive(false);
            animalGroupTr.GetChild(0).GetChild(3).gameObject.SetActive(false);
            // Invoke finds the method by name, so renaming giziGae breaks this call. Only state 1
            // starts the repeating trigger.
            Invoke("giziGae", Random.Range(3.6f, 20));
        }
        else if (catRand > 36)
        {
            catState = 2;
            animalGroupTr.GetChild(0).GetChild(1).gameObject.SetActive(false);
            animalGroupTr.GetChild(0).GetChild(2).gameObject.SetActive(true);
            animalGroupTr.GetChild(0).GetChild(3).gameObject.SetActive(false);
        }
        else
        {
            catState = 3;
            animalGroupTr.GetChild(0).GetChild(1).gameObject.SetActive(false);
            animalGroupTr.GetChild(0).GetChild(2).gameObject.SetActive(false);
            animalGroupTr.GetChild(0).GetChild(3).gameObject.SetActive(true);
        }
        // Runs on every call, whichever state was picked.
        _dataM.AddAnimalVisit(1);
    }

    public void VisonLoad()
    {
        // Same odds and guide-mode override as CatLoad, but it works on animalGroupTr child 11 and
        // the three variants under its child 1. It records no visit and starts no timed trigger.
        int visonRand = Random.Range(0, 100);

        if (_mylittleManager.guideMode)
        {
            visonRand = 76;
        }

        animalGroupTr.GetChild(11).gameObject.SetActive(true);
        if (visonRand > 73)
        {
            visonState = 1;
            animalGroupTr.GetChild(11).GetChild(1).GetChild(0).gameObject.SetActive(true);
            animalGroupTr.GetChild(11).GetChild(1).GetChild(1).gameObject.SetActive(false);
            animalGroupTr.GetChild(11).GetChild(1).GetChild(2).gameObject.SetActive(false);

        }
        else if (visonRand > 36)
        {
            visonState = 2;
            animalGroupTr.GetChild(11).GetChild(1).GetChild(0).gameObject.SetActive(false);
            animalGroupTr.GetChild(11).GetChild(1).GetChild(1).gameObject.SetActive(true);
            animalGroupTr.GetChild(11).GetChild(1).GetChild(2).gameObject.SetActive(false);
        }
        else
        {
            visonState = 3;
            animalGroupTr.GetChild(11).GetChild(1).GetChild(0).gameObject.SetActive(false);
            animalGroupTr.GetChild(11).GetChild(1).GetChild(1).gameObject.SetActive(false);
            animalGroupTr.GetChild(11).GetChild(1).GetChild(2).gameObject.SetActive(true);
        }
    }
    void giziGae()
    {
        // Fires the Gizigae trigger on the state-1 cat, then schedules itself again in 36 to 63
        // seconds. Nothing in this class cancels the repeat.
        animalGroupTr.GetChild(0).GetChild(1).GetComponent<Animator>().SetTrigger("Gizigae");
        Invoke("giziGae", Random.Range(36f, 63f));
        return;
    }


    public bool SetSpecial(SavedPlant sPlant, GameObject targetPlant)//특별한 조건이 부합하는지 판단한다.
    {
        // Fails half the time, when Random.Range(0, 100) is 50 or more, except for plant 28, which
        // skips the roll.
        if (Random.Range(0, 100) >= 50 && sPlant.plant_id != 28)
        {
            if (sPlant.plant_id == 27)//치바인경우
            {
                _mylittleManager.civaFlag = false;
            }
            return false;
        }
        // A water_status of exactly 0 blocks the special look.
        if (sPlant.water_status == 0)
        {
            if (sPlant.plant_id == 27)//치바인경우
            {
                _mylittleManager.civaFlag = false;
            }
            return false;
        }

        int dN = _dataM.plantInformData.plants[sPlant.plant_id].deco_num;


        // civaFlag follows plant 27's result and is set true here even if the deco_num check below
        // then returns false.
        if (sPlant.plant_id == 27)//치바인경우
        {
            _mylittleManager.civaFlag = true;
        }
        if (dN > 0)
        {
            return true;
        }
        return false;
    }

    public Sprite GetPlantSprite(int m_plant_id, int m_plant_size, int m_plant_color)
    {
        // Statues have one sprite each and ignore size and color.
        if (m_plant_id >= MyLittleTManager.STATUE_START_INDEX)
        {
            return statueSprites[m_plant_id - MyLittleTManager.STATUE_START_INDEX];
        }
        return plantAllSprites[m_plant_id].plantSizes[m_plant_size].plantColors[m_plant_color];
    }
    public Sprite GetPlantSpriteForEdit(int m_plant_id, int m_plant_color)
    {
        if (m_plant_id >= MyLittleTManager.STATUE_START_INDEX)
        {
            return statueSprites[m_plant_id - MyLittleTManager.STATUE_START_INDEX];
        }
        // The edit preview shows the last entry in plantSizes, whatever the plant's current size.
        return plantAllSprites[m_plant_id].plantSizes[plantAllSprites[m_plant_id].plantSizes.Length - 1].plantColors[m_plant_color];
    }


    public void plantEditAreaOn(int frame_num)//편집 스프라이트 보여줌
    {
        for (int a = 0; a < loadedPlant.Count; a++)
        {
            // Only plants on the given frame show their edit area; all others are hidden.
            if (loadedPlant[a].myPlant.placed_frame == frame_num)
            {
                loadedPlant[a]._editA.gameObject.SetActive(true);
            }
            else
            {
                loadedPlant[a]._editA.gameObject.SetActive(false);
            }
        }
    }
    public void plantEditAreaOff()//편집 스프라이트 숨김
    {
        for (int a = 0; a < loadedPlant.Count; a++)
        {
            loadedPlant[a]._editA.gameObject.SetActive(false);
        }
    }
    public void allPlantAnimatorSwitch(bool m_target_bool)
    {
        for (int i = 0; i < loadedPlant.Count; i++)
        {
            // Plants without an Animator reference are skipped.
            if (loadedPlant[i].myAnim != null)
            {
                loadedPlant[i].myAnim.enabled = m_target_bool;
            }
        }
    }

    public int GetPlantDryPushTime()
    {
        // Starts at 200, the value kept when no growing plant has water_status above 4.
        int minTimeMinute = 200;
        for (int i = 0; i < loadedPlant.Count; i++)
        {
            if (loadedPlant[i].grow_type == 0)
            {
                // Plants at 4 or below are ignored, so the minimum is the lowest water_status
                // among the rest.
                if (loadedPlant[i].myPlant.water_status > 4)
                {
                    if (minTimeMinute > loadedPlant[i].myPlant.water_status)
                    {
                        minTimeMinute = loadedPlant[i].myPlant.water_status;
                    }
                }
            }
        }
        // Each water point counts as 20 less a lead of 120. A minimum of 30 gives 480, no
        // qualifying plant gives 3880, and 6 gives 0, which is raised to the floor of 5.
        int returnVal = (minTimeMinute * 20) - 120;
        return Mathf.Max(returnVal, 5);
    }
}
