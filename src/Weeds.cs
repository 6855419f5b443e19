/*
 * A weed that slowly scales up its group leader, and is removed when a collider tagged Sickle
 * touches it, after which it notifies the manager and destroys the leader once the out animation
 * has had a second.
 */
using UnityEngine;

public class Weeds : MonoBehaviour
{
	public MyLittleTManager _myLittleM;
	public int mySeq;

	public Animator myAnim;
	public GameObject myGroupLeader;

	public bool GoneFlag;

	void Start()
	{
		Invoke("growingMe", 1f);
	}

	public void Init(int m_seq, MyLittleTManager m_M)
	{
		mySeq = m_seq;
		_myLittleM = m_M;
	}
	public void ImGone()
	{
		// Keeps repeated touches from reporting the same weed twice.
		if (GoneFlag)
			return;
		GoneFlag = true;
		myAnim.SetTrigger("out");
		GetComponent<BoxCollider2D>().enabled = false;
		Invoke("IWasGone", 1f);
		_myLittleM.WeedsOut(mySeq, gameObject, false);
	}
	void IWasGone()
	{
		Destroy(myGroupLeader);
	}
    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag == "Sickle")
        {
			ImGone();	
		}
    }
	void growingMe()
	{
		// Adds 0.01 to the scale once a second and stops rescheduling before reaching 1.
		float addSize = myGroupLeader.transform.localScale.x;
		addSize += .01f;
		if(addSize < 1f)
		{
			myGroupLeader.transform.localScale = new Vector3(addSize, addSize, addSize);
			Invoke("growingMe", 1f);
		}
	}
}
