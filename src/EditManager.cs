/*
 * Runs the garden edit mode. It shows an inventory panel six slots at a time, selects a plant from
 * the field or the inventory, and confirms, cancels, flips or stores it. While a plant is edited,
 * currentEditPlant is the record it came from and currentEditPlant_Clone holds the pending
 * changes. Only the clone is written into savedPlants, on confirm or store, so cancel can restore
 * the object from the untouched record. Each new selection first calls currentStateSave to settle
 * the previous edit. editOn and editOff swap the edit bar with the normal buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class EditManager : MonoBehaviour
{
    public MyLittleTManager _myLittleM;
    public PlantManager _plantM;
    public DataManager _dM;

    public GameObject inventoryPanel;
    public List<SavedPlant> invenPlant;
    public List<SavedDeco> invenDeco;
    /// <summary>
    /// Zero-based page number; slot i on page p shows entry p*6+i, counting all plants first and
    /// then the decorations.
    /// </summary>
    int invenListIndex;

    public Sprite[] growSprites;
    public Sprite[] decoSprites;
    public GameObject buyPlantBtn;

    public GameObject invenList;
    public GameObject prevInvenBtn;
    public GameObject nextInvenBtn;

    public GameObject zoomBtn;
    public GameObject editBar;
    public GameObject hideEditBtn;
    
    public bool editFlag = false;
    /// <summary>
    /// Parent object of the edited plant; child 0 carries EditPlant and child 1 the EditArea.
    /// </summary>
    public GameObject currentEditObj;
    public SavedPlant currentEditPlant;
    public SavedPlant currentEditPlant_Clone;

    public void hideInventory()
    {
        inventoryPanel.SetActive(false);
    }
    public void showInventory()
    {
        inventoryPanel.SetActive(true);

        // Lists are reloaded from DataManager on every open, so placements and stores since the
        // last view show up, and paging restarts at the first page.
        invenPlant = null;
        invenDeco = null;
        invenPlant = _dM.getInvenPlant();
        invenDeco = _dM.getInvenDeco();
        invenListIndex = 0;
        if (invenPlant.Count > 0 || invenDeco.Count > 0)
        {
            refreshInven();
            buyPlantBtn.SetActive(false);
            invenList.SetActive(true);
        } else
        {
            buyPlantBtn.SetActive(true);
            invenList.SetActive(false);
        }
    }

    /// <summary>
    /// Returns {stage, percent}. The step per stage is 6, 9 or 15 for size 0, 1 or any other value.
    /// Stage is grow_level/step, capped at 3, and percent is grow_level over three steps, capped at
    /// 100. Example: size 1 with grow_level 20 gives step 9, stage 2 and (20/27)*100 = 74;
    /// grow_level 40 gives stage 4, which becomes 3 with 100 percent.
    /// </summary>
    public static int[] getgrowstate(int grow_level, int plant_size)
    {
        int realgrow = 0;
        int[] retType = new int[2] ;
        
        if(plant_size == 0 )
            realgrow = 6 ; 
        else if(plant_size == 1 )
            realgrow = 9 ; 
        else
            realgrow = 15 ; 
            
        retType[0] = grow_level/realgrow;
        if(retType[0] >3)
        {
            retType[0] = 3 ;
            retType[1] = 100 ;
        }
        else
        {
            retType[1] = Mathf.Min( (int) ( ( (float) grow_level / (realgrow*3f))*100f), 100 );
        }
                
        return retType;
    }

    void refreshInven()
    {
        // A plant taken out of the inventory for editing still has placed_frame -1 in its record,
        // so it is dropped from the displayed list while it sits on the field.
        if (currentEditPlant != null)
            if (currentEditPlant.placed_frame == -1)
                invenPlant.Remove(currentEditPlant);

        for (int i = 0;i< 6;i++)
        {
            // Example: page 1, slot 2 checks entry 8; with 7 plants that slot shows decoration 1.
            int checkIndex = invenListIndex * 6 + i;
            if (invenPlant.Count > checkIndex)
            {
                invenList.transform.GetChild(i).gameObject.SetActive(true);
                invenList.transform.GetChild(i).GetChild(1).GetComponent<Image>().sprite = _plantM.GetPlantSpriteForEdit( invenPlant[checkIndex].plant_id, invenPlant[checkIndex].color_id );
                invenList.transform.GetChild(i).GetChild(1).GetComponent<Image>().SetNativeSize();
                invenList.transform.GetChild(i).GetChild(1).localScale = new Vector3(0.5f, 0.5f, 0.5f);
                
                // Only grow_type 0 plants show the stage icon and percent (children 2 and 3).
                // growSprites is indexed by stage, so it needs at least four sprites.
                if (_dM.plantInformData.plants[invenPlant[checkIndex].plant_id].grow_type == 0)
                {

                    int[] growstate = getgrowstate(invenPlant[checkIndex].grow_level,invenPlant[checkIndex].size_level);
                    int grow_level = growstate[0];
                    int grow_percent = growstate[1];
                    invenList.transform.GetChild(i).GetChild(2).gameObject.SetActive(true);
                    invenList.transform.GetChild(i).GetChild(3).gameObject.SetActive(true);
                    invenList.transform.GetChild(i).GetChild(3).GetComponent<Image>().sprite = growSprites[grow_level];
                    invenList.transform.GetChild(i).GetChild(3).GetComponent<Image>().SetNativeSize();
                    invenList.transform.GetChild(i).GetChild(3).GetChild(0).GetComponent<Text>().text = grow_percent.ToString() + "%";
                }
                else
                {
                    invenList.transform.GetChild(i).GetChild(2).gameObject.SetActive(false);
                    invenList.transform.GetChild(i).GetChild(3).gameObject.SetActive(false);
                }
            }
            else
            {
                // Decorations continue right after the last plant, so their index is the overall
                // index minus the plant count.
                int idIndex = checkIndex - invenPlant.Count;
                if (invenDeco.Count > idIndex) {
                    invenList.transform.GetChild(i).gameObject.SetActive(true);
                    invenList.transform.GetChild(i).GetChild(2).gameObject.SetActive(false);
                    invenList.transform.GetChild(i).GetChild(3).gameObject.SetActive(false);

                    invenList.transform.GetChild(i).GetChild(1).GetComponent<Image>().sprite = _plantM.decoAllSprites[invenDeco[idIndex].deco_id].plantColors[ invenDeco[idIndex].color_id ];
                    invenList.transform.GetChild(i).GetChild(1).GetComponent<Image>().SetNativeSize();
                    invenList.transform.GetChild(i).GetChild(1).localScale = new Vector3(1f, 1f, 1f);
                }
                else {
                    invenList.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }

        // Next stays visible only while entries remain past this page: 13 entries on page 1 (slots
        // 6 to 11) show it, 12 do not.
        if(invenPlant.Count+ invenDeco.Count > (invenListIndex+1)*6 )
        {
            nextInvenBtn.SetActive(true);
        }
        else
        {
            nextInvenBtn.SetActive(false);
        }

        if(invenListIndex == 0)
        {
            prevInvenBtn.SetActive(false);
        }
        else
        {
            prevInvenBtn.SetActive(true);
        }
    }

    public void nextInventory()
    {
        // Paging has no bounds of its own; it relies on refreshInven hiding the buttons at either
        // end.
        invenListIndex += 1;
        refreshInven();
    }
    public void prevInventory()
    {
        invenListIndex -= 1;
        refreshInven();
    }

    /// <summary>
    /// Settles an open edit. A plant on an allowed spot is confirmed in place; one on a blocked
    /// spot goes back to the inventory with the fail sound. With nothing being edited it does
    /// nothing.
    /// </summary>
    public void currentStateSave()
    {
        if(currentEditObj != null)
        {
            if (currentEditObj.transform.GetChild(1).GetComponent<EditArea>().canFixed) {
                editConfirm();
            }
            else
            {
                editPutinInven2();
                _myLittleM.SoundPlay(SoundTarget.Fail);
            }
        }
    }

    public void selectFieldPlant(GameObject targetPlantObj)
    {
        if (currentEditObj != null)
        {
            // The previous clone is written back before the fields below are replaced.
            currentStateSave();
        }
        SavedPlant targetPlant = targetPlantObj.GetComponent<EditPlant>().myPlant;
        // Changes go to the clone, so the record the object holds stays as it was until
        // editConfirm replaces it.
        currentEditPlant_Clone = (SavedPlant)targetPlant.Clone();
        currentEditPlant = targetPlant;
        currentEditObj = targetPlantObj.transform.parent.gameObject;
        editOn();

        _myLittleM.SoundPlay(SoundTarget.Inven);
    }
    public void selectInventoryItem(int itemNum)
    {
        // Slot numbers past the plant count refer to decorations, matching refreshInven's layout.
        int targetNum = invenListIndex*6 + itemNum;
        if (targetNum >= invenPlant.Count) {
            if (!_dM.checkCanPlaceDeco(_myLittleM.currentFrame))
            {
                _myLittleM.ShowNoticeText("더 이상 배치할수없습니다.");
                return;
            }
            // Decorations skip the clone and edit-bar path. The decoration is created directly,
            // the inventory reloaded, and any open plant edit settled.
            targetNum -= invenPlant.Count;
            SavedDeco target_sDeco = invenDeco[targetNum];
            _plantM.CreateDeco( target_sDeco, false );

            showInventory();
            currentStateSave();
            _myLittleM.SoundPlay(SoundTarget.Inven);
            return;
        }
        if (!_dM.checkCanPlacePlant(_myLittleM.currentFrame))
        {
            _myLittleM.ShowNoticeText("화분이 가득 찼습니다.");
            return;
        }
        SavedPlant targetPlant = invenPlant[invenListIndex * 6 + itemNum];
        // The open edit is settled before editOn and the field changes, so its object and clone
        // are written back first.
        currentStateSave();
        editOn();
        
        currentEditPlant_Clone = (SavedPlant)targetPlant.Clone();
        currentEditPlant = targetPlant;

        // The field object is created from the clone, so moves and flips during editing change
        // only the copy.
        currentEditObj = _plantM.CreatePlant(currentEditPlant_Clone, false);
        // Reloading now hides the chosen plant, since refreshInven drops currentEditPlant while
        // its record still has placed_frame -1.
        showInventory();

        _myLittleM.SoundPlay(SoundTarget.Inven);
    }

    /// <summary>
    /// Writes the clone, with the object's current position, back into the saved plant list and
    /// the plant's object, and clears the edit state.
    /// </summary>
    public void editConfirm()
    {
        // The stored position is read from the parent object, which dragging moves.
        currentEditPlant_Clone.placed_x = currentEditObj.transform.position.x;
        currentEditPlant_Clone.placed_y = currentEditObj.transform.position.y;

        int playerPlantIndex = _dM.getPlantIndex(currentEditPlant_Clone.plant_seq);
        if (playerPlantIndex == -1) {
            Debug.Log("He dont exist..");
        }

        // The same clone goes into savedPlants and onto the object, so a later edit starts from
        // the confirmed state.
        _dM.myPlayerData.savedPlants[playerPlantIndex] = currentEditPlant_Clone;
        currentEditObj.transform.GetChild(0).GetComponent<EditPlant>().myPlant = currentEditPlant_Clone;
        currentEditObj.transform.GetChild(1).GetComponent<EditArea>().hideArea();

        currentEditObj = null;
        currentEditPlant_Clone = null;
        currentEditPlant = null;
        editOff();
        _myLittleM.SoundPlay(SoundTarget.Inven);
    }

    public void editCancel()
    {
        // A plant whose saved record is still in the inventory was only spawned for editing, so
        // its object is removed; a field plant's object goes back to its saved place and facing.
        if (_dM.getPlant(currentEditPlant_Clone.plant_seq).placed_frame == -1) // 인벤에서 가져온놈, 지워줌..
            _plantM.DestroyPlant(currentEditObj);
        else
        {
            // The object is reset from currentEditPlant, the untouched record, which drops moves
            // and flips made on the clone.
            _plantM.SetPlantFrame(currentEditPlant, currentEditObj, currentEditPlant.placed_frame, true);
            _plantM.SetFlip(currentEditPlant, currentEditObj);
        }

        editOff();
        currentEditObj = null;
        currentEditPlant_Clone = null;
        currentEditPlant = null;
        _myLittleM.SoundPlay(SoundTarget.BtnSound);
    }

    public void editPutinInven()
    {
        editPutinInven2();
        _myLittleM.SoundPlay(SoundTarget.Inven);
    }
    /// <summary>
    /// Marks the clone as in the inventory, stores it, then reloads the inventory before destroying
    /// the object and clearing the edit state.
    /// </summary>
    void editPutinInven2()
    {
        currentEditPlant_Clone.placed_frame = -1;

        int playerPlantIndex = _dM.getPlantIndex(currentEditPlant_Clone.plant_seq);

        if (playerPlantIndex == -1)
        {
            Debug.Log("He doesnt exist..");
        }

        _dM.myPlayerData.savedPlants[playerPlantIndex] = currentEditPlant_Clone;

        // The reload comes after the clone is stored so the plant appears in the list; editOff
        // then redraws the slots once the edit fields are cleared.
        showInventory();
        _plantM.DestroyPlant(currentEditObj);
        currentEditObj = null;
        currentEditPlant_Clone = null;
        currentEditPlant = null;
        editOff();
    }

    public void editPutinInvenDeco(SavedDeco target_sDeco, GameObject targetObj)
    {
        // The record is marked as stored before the reload, so showInventory lists it again; the
        // object is then destroyed and any open plant edit settled.
        target_sDeco.placed_frame = -1;

        showInventory();
        _plantM.DestroyDeco(targetObj.GetComponent<Deco>());
        currentStateSave();
        _myLittleM.SoundPlay(SoundTarget.Inven);
    }

    public void editFlip()
    {
        // Only the clone's flag changes, so editCancel can restore the facing from the record.
        currentEditPlant_Clone.flip_flag = !currentEditPlant_Clone.flip_flag;
        _plantM.SetFlip(currentEditPlant_Clone, currentEditObj);
        _myLittleM.SoundPlay(SoundTarget.Inven);
    }

    void editOn()
    {
        editFlag = true;
        editBar.SetActive(true);
        hideEditBtn.SetActive(false);
        zoomBtn.SetActive(false);
        buyPlantBtn.SetActive(false);

    }
    public void editOff()
    {
        editFlag = false;
        editBar.SetActive(false);
        hideEditBtn.SetActive(true);
        zoomBtn.SetActive(true);
        // Relies on invenPlant and invenDeco having been loaded by an earlier showInventory.
        if (invenPlant.Count > 0 || invenDeco.Count > 0)
        {
            refreshInven();
            buyPlantBtn.SetActive(false);
            invenList.SetActive(true);
        }
        else
        {
            buyPlantBtn.SetActive(true);
            invenList.SetActive(false);
        }
    }

}
