/*
 * Controls one plant on the field. After Init, it pays gold at a repeating interval: as a bubble
 * at the plant when its frame is shown, otherwise straight to the player. In edit mode, presses
 * and drags become selection through EditManager and movement of the plant's parent object.
 * EditArea forwards its mouse events here, so the footprint and the plant share one pressed state.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EditPlant : MonoBehaviour
{
    public MyLittleTManager _myLittleT;
    public EditManager _editM;
    public EditArea _editA;

    public GameObject bubblePrefab;
    public Animator myAnim;


    public SavedPlant myPlant;
    public int grow_type;
    public float moveSpeed = 1f;
    public float offset = 0.05f;

    bool pressed = false;
    SpriteRenderer targetSpriteRenderer;

    float bubble_regen_time;
    // Start is called before the first frame update
    void Start()
    {
        targetSpriteRenderer = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Must run before the first bubble; it also adds a BoxCollider2D, halved in width, that
    /// receives the mouse events.
    /// </summary>
    public void Init(MyLittleTManager m_myLittleT,EditManager m_editM, SavedPlant m_myPlant) {
        _myLittleT = m_myLittleT;
        _editM = m_editM;
        myPlant = m_myPlant;

        grow_type = _myLittleT._dM.plantInformData.plants[myPlant.plant_id].grow_type;
        gameObject.AddComponent<BoxCollider2D>();
        gameObject.GetComponent<BoxCollider2D>().size = new Vector3(gameObject.GetComponent<BoxCollider2D>().size.x * 0.5f, gameObject.GetComponent<BoxCollider2D>().size.y * 1f);

        // The interval grows with size: about 5, 7 or 9 seconds, each shifted by up to half a
        // second, for example 7.3 for size 1.
        if (myPlant.size_level == 0)
        {
            bubble_regen_time = 5f+Random.Range(-0.5f, 0.5f);
        }
        else if (myPlant.size_level == 1)
        {
            bubble_regen_time = 7f+Random.Range(-0.5f, 0.5f);
        }
        else
        {
            bubble_regen_time = 9f+Random.Range(-0.5f, 0.5f);
        }
        InvokeRepeating("BubbleGenerate", bubble_regen_time, bubble_regen_time);
    }

    void BubbleGenerate()
    {
        if (bubblePrefab == null) return;
        // Plants with water_status 0 yield nothing.
        if (myPlant.water_status == 0) return;

        int[] growstate = EditManager.getgrowstate(myPlant.grow_level, myPlant.size_level);
        // Gold is stage+1 times 1, 2 or 5 for size 0, 1 or 2; size 1 at stage 2 gives (2+1)*2 = 6.
        // Any other size keeps 1.
        int grow_type = 1;
        if(myPlant.size_level == 0)
        {
            grow_type = growstate[0]+1;
        }
        else if(myPlant.size_level ==1)
        {
            grow_type = (growstate[0]+1)*2;
        }
        else if(myPlant.size_level ==2)
        {
            grow_type = (growstate[0]+1)*5;
        }
        // A plant outside the shown frame credits its gold at once instead of spawning a bubble.
        if (_myLittleT.currentFrame != myPlant.placed_frame)
        {
            _myLittleT.AddGold(grow_type);
            return;
        }
        myAnim.SetTrigger("Bubble");
        GameObject newBubble = Instantiate(bubblePrefab);
        newBubble.GetComponent<Bubble>()._myLittleM = _myLittleT;
        newBubble.GetComponent<Bubble>().myGold = grow_type;
        Vector3 bubblePos = this.transform.position;
        bubblePos.z -= 5f;
        newBubble.transform.position = bubblePos;
    }

    public void OnMouseDown()
    {
        // Presses that land on UI elements are ignored.
        if (EventSystem.current.IsPointerOverGameObject()) return;

        if(this.GetComponent<Animator>() != null)
        {
            if(Random.Range(0,10) < 5) GetComponent<Animator>().SetTrigger("tLeft");
            else GetComponent<Animator>().SetTrigger("tRight");
        }
        if (_myLittleT.editMode)
        {
            // Unwatered plants cannot be picked up.
            if (myPlant.water_status <= 0) return;
            // Pressing the plant already being edited keeps its clone; only a different plant
            // starts a new selection.
            if (_editM.currentEditPlant == null || _editM.currentEditPlant.plant_seq != myPlant.plant_seq)
            {
                _editM.selectFieldPlant(gameObject);
                _editA.activeArea();
            }
            pressed = true;
            // Camera panning stays locked until OnMouseUp releases it.
            _myLittleT._panZoom.fixCamFlag = true;
            _myLittleT.SoundPlay(SoundTarget.InvenMove);
        }
    }
    public void OnMouseUp()
    {
        if (_myLittleT.editMode)
        {
            pressed = false;
            _myLittleT._panZoom.fixCamFlag = false;
            _myLittleT.SoundStop(SoundTarget.InvenMove);
        }
    }
    void OnColorUpdated(Color color)
    {
        targetSpriteRenderer.color = color;
    }
    public void OnMouseDrag()
    {
        if (pressed)
        {
            // With moveSpeed 1 the Lerp lands exactly on the pointer, while smaller values trail
            // it. z follows height (y 10 gives z 2) to order plants in depth.
            Vector3 newPos = Vector2.Lerp(transform.parent.position, Camera.main.ScreenToWorldPoint(Input.mousePosition), moveSpeed);
            newPos.z = newPos.y * 0.2f;
            transform.parent.position = newPos;
        }
    }
}
