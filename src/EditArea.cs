/*
 * Shows a placement footprint under an edited plant and colours it by whether the spot is allowed.
 * It combines the count of overlapping FrameOutArea colliders with the inOthers flag into
 * canFixed, which EditManager reads before confirming. Mouse events on the footprint are passed to
 * its EditPlant, so dragging it moves the plant.
 */
using UnityEngine;

public class EditArea : MonoBehaviour
{
    public EditPlant myEditPlant;
    public SpriteRenderer areaSprite;
    public bool canFixed;
    /// <summary>
    /// Entering adds one and leaving subtracts one, so any value above zero blocks placement.
    /// </summary>
    public int enterCount;
    public bool inOthers;

    public Color canFixedColor;
    public Color cannotFiexedColor;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void activeArea()
    {
        areaSprite.enabled = true;
        checkCanFixed();
    }
    public void hideArea()
    {
        areaSprite.enabled = false;
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "FrameOutArea")
        {
            enterCount += 1;
        }
        checkCanFixed();
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if(collision.tag == "FrameOutArea")
        {
            enterCount -= 1;
        }
        // The count is kept up to date while hidden, but the colour is refreshed only while the
        // area is shown.
        if (!areaSprite.enabled) return;
        checkCanFixed();
    }
    void checkCanFixed()
    {
        // Starts from allowed and switches to the blocked colour and false when either condition
        // below holds.
        areaSprite.color = canFixedColor;
        canFixed = true;
        if (enterCount > 0 || inOthers)
        {
            areaSprite.color = cannotFiexedColor;
            canFixed = false;
        }
    }
    private void OnMouseDown()
    {
        myEditPlant.OnMouseDown();
    }

    private void OnMouseUp()
    {
        myEditPlant.OnMouseUp();
    }

    private void OnMouseDrag()
    {
        myEditPlant.OnMouseDrag();
    }
}
