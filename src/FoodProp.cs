/*
 * Moves a food item between random points inside a rectangle using iTween until it is touched. On
 * touch it plays a pickup animation, credits the food to MyLittleTManager and destroys itself 0.37
 * seconds later. A myTargetPos of zero means no move is running, which keeps FindNextPos from
 * starting a second tween.
 */
using UnityEngine;

public class FoodProp : MonoBehaviour
{
    public MyLittleTManager _myLittleT;
    public float speed = 1f;
    public FoodInform myFoodInform;
    public Vector2 minPos;
    public Vector2 maxPos;
    Vector3 myTargetPos = Vector3.zero;

    public Animator myAnim;
    /// <summary>
    /// Set by touchMe so a later arrival or a repeated touch does nothing.
    /// </summary>
    bool iwillHide = false;
    public Vector3 GetRandomPos()
    {
        // z is fixed at -36 whatever the rectangle.
        return new Vector3(Random.Range(minPos.x, maxPos.x), Random.Range(minPos.y, maxPos.y), -36f);
    }

    public void InitFoodForGuide(FoodInform targetFoodInform)
    {
        myFoodInform = targetFoodInform;
    }

    public void InitFood(MyLittleTManager m_myLittleT, FoodInform targetFoodInform)
    {
        _myLittleT = m_myLittleT;
        myFoodInform = targetFoodInform;
        FindNextPos();
    }


    public void FindNextPos()
    {
        if(myTargetPos == Vector3.zero)
        {
            myTargetPos = GetRandomPos();
            iTween.MoveTo(gameObject, iTween.Hash("position", myTargetPos, "speed", speed, "easetype", iTween.EaseType.linear, "islocal", true, "oncompletetarget", gameObject, "oncomplete", "ArriveDestination"));
        }
    }

    public void ArriveDestination()
    {
        if (iwillHide) return;
        // Clearing the target lets FindNextPos pick and start the next leg.
        myTargetPos = Vector3.zero;
        FindNextPos();
    }

    public void touchMe()
    {
        if (iwillHide) return;
        iTween.Stop(gameObject);
        myAnim.SetTrigger("get");
        Invoke("DestroyMe", 0.37f);
        iwillHide = true;

        _myLittleT.addFood(myFoodInform.food_num);
    }

    void DestroyMe()
    {
        Destroy(gameObject);
    }
}
