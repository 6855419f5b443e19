/*
 * A bubble that rises at speed units per second. After disapper_time it plays its death animation,
 * reports myGold to the manager and is destroyed one second later.
 */
using UnityEngine;

public class Bubble : MonoBehaviour
{
    public float speed = 1f;
    public float disapper_time = 2f;
    public MyLittleTManager _myLittleM;
    public int myGold = 1;
    public Animator myAnim;
    public bool GoneFlag = false;
    void Start()
    {
        Invoke("ImGone", disapper_time);
    }
    void Update()
    {
        this.transform.Translate(Vector3.up * Time.deltaTime * speed);
    }

    public void ImGone()
    {
        // ImGone is public, so this guard keeps the payout and the destroy to a single run even if
        // another caller triggers it early.
        if (GoneFlag)
            return;
        GoneFlag = true;
        myAnim.SetBool("isDie", true);
        Invoke("IWasGone", 1);
        _myLittleM.bubbleOut(myGold, this.gameObject);
    }
    void IWasGone()
    {
        Destroy(this.gameObject);
    }
}
