/*
 * A decoration that wanders between random points inside minPos and maxPos using iTween, flipping
 * its first child to face the direction of travel. InitDeco places it and starts wandering after
 * 1.36 s. Each arrival chains to the next point only while the Animator is enabled, so
 * motionSwitch(false) ends the chain and motionSwitch(true) starts it again. In edit mode, a click
 * that is not over UI sends it to the inventory through EditManager.
 */
using UnityEngine;

public class Deco : MonoBehaviour
{
    public MyLittleTManager _myLittleT;
    public EditManager _editM;
    public Vector2 minPos;
    public Vector2 maxPos;
    public SavedDeco myDecoInform;
    public Animator myAnim;
    public float speed = 1f;
    Vector3 myTargetPos = Vector3.zero;
    // Start is called before the first frame update
    void Start()
    {
        
    }
    public void motionSwitch(bool m_target_bool)
    {
        if(m_target_bool)
        {
            myAnim.enabled = true;
            ArriveDestination();
        }
        else
        {
            myAnim.enabled = false;
            iTween.Stop(this.gameObject);
        }
    }
    public Vector3 GetRandomPos()
    {
        // Gives each decoration its own depth from deco_seq; sequence 3 gives z −0.03.
        return new Vector3(Random.Range(minPos.x, maxPos.x), Random.Range(minPos.y, maxPos.y), -0.01f * myDecoInform.deco_seq);
    }
    public void InitDeco(MyLittleTManager m_myLittleT, EditManager m_editM, SavedDeco targetDecoInform)
    {//인테리어를 위치하게 함 무조건.
        _myLittleT = m_myLittleT;
        _editM = m_editM;
        myDecoInform = targetDecoInform;
        this.transform.localPosition = GetRandomPos();
        Invoke("FindNextPos", 1.36f);
    }
    public void FindNextPos()//이동 다할 때마다 오는 자리
    {//이동 호출 그림판단에도 호출
        // A zero target means no move is in progress, which stops a second tween starting over a
        // running one.
        if (myTargetPos == Vector3.zero)//터닝 없을 때 뜻한 거.
        {
            myTargetPos = GetRandomPos();
            if (transform.localPosition.x < myTargetPos.x)//왼쪽에서 오른쪽 가는 거
            {
                if (myDecoInform.deco_id == 0)//개구리
                    transform.GetChild(0).eulerAngles = new Vector3(0, 0, 40);
                transform.GetChild(0).localScale = new Vector3(1, 1, 1);
            }
            else
            {
                if (myDecoInform.deco_id == 0)//개구리
                    transform.GetChild(0).eulerAngles = new Vector3(0, 0, -40);
                transform.GetChild(0).localScale = new Vector3(-1, 1, 1);
            }
            iTween.MoveTo(this.gameObject, iTween.Hash("position", myTargetPos, "speed", speed, "easetype", iTween.EaseType.linear, "islocal", true,
                 "oncompletetarget", this.gameObject, "oncomplete", "ArriveDestination"));
        }
    }

    public void ArriveDestination()
    {
        if (myAnim.enabled)
        {
            // Cleared first so the guard in FindNextPos lets the next move start.
            myTargetPos = Vector3.zero;
            FindNextPos();
        }
    }

    private void OnMouseDown()//클릭 메소드
    {
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())//UI 걸릴 때는 오브젝틑 터치되도 카운트로 치지 않게 하기.
        {
            return;
        }
        if (_myLittleT.editMode)
        {
            _editM.editPutinInvenDeco(myDecoInform, this.gameObject);
        }

    }
}
