/*
 * A seed that wanders inside its min/max box, turning toward a left or right angle. Its speed is
 * rerolled whenever it picks a new target and on a timer of 1 to 6.3 seconds. Once removed, it
 * reports to the manager, spawns three drops over 1.5 seconds and destroys itself.
 */
using UnityEngine;

public class WeedsSeed : MonoBehaviour
{
	public MyLittleTManager _myLittleM;
	public Animator myAnim;
	public int mySeq;

	public bool GoneFlag;
	
	public Vector3 minPos;
	public Vector3 maxPos;

	public Vector3 targetPos;
	public Vector3 targetEular;
	public Vector3 leftMoveEular;
	public Vector3 rightMoveEular;
	public float roSpeed = .1f;

	void Start()
	{
		SetNewSpeed();
	}
    public void SetNextMove()
    {
		targetPos = new Vector3(Random.RandomRange(minPos.x, maxPos.x), Random.Range(minPos.y, maxPos.y), -20f); ;
		// A target to the right gives leftMoveEular, and one to the left or straight ahead gives
		// rightMoveEular.
		if (transform.position.x - targetPos.x < 0)
			targetEular = leftMoveEular;
		else
			targetEular = rightMoveEular;
		roSpeed = Random.Range(.36f, .63f);
    }
	void SetNewSpeed()
	{
		roSpeed = Random.Range(.36f, .63f);
		// Reschedules itself, so the speed keeps changing for as long as the object exists.
		Invoke("SetNewSpeed", Random.Range(1f, 6.3f));
	}

    void Update()
	{
		transform.localPosition = Vector3.MoveTowards(transform.localPosition, targetPos, Time.deltaTime * roSpeed);
		transform.eulerAngles = Vector3.Lerp(transform.eulerAngles, targetEular, Time.deltaTime * roSpeed);
		// Only x and y are compared, so the fixed z of -20 does not stop arrival from being
		// detected.
		if (Vector2.Distance(targetPos, transform.localPosition) < .05f)
			SetNextMove();
	}
	public void Init(int m_seq, MyLittleTManager m_M)
	{
		mySeq = m_seq;
		_myLittleM = m_M;
		transform.localPosition = new Vector3(Random.Range(minPos.x, maxPos.x), Random.Range(minPos.y, maxPos.y), -20f);
		transform.eulerAngles = new Vector3(0, 0, Random.Range(0f, 360f));
	}

	void MakeFoodOrWorm()
	{
		// The integer overload excludes 124, so 93 of the 124 values (about 75%) give food and the
		// rest give a worm.
		if(Random.RandomRange(0,124) < 93)
			_myLittleM.CreateFoodObj(transform);
		else
			_myLittleM.CreateWormObj(transform);
	}
	public void ImGone()
	{
		if (GoneFlag)
			return;
		GoneFlag = true;
		// Three staggered drops, all finishing before the object is destroyed at 1.6 seconds.
		Invoke("MakeFoodOrWorm", .3f);
		Invoke("MakeFoodOrWorm", .9f);
		Invoke("MakeFoodOrWorm", 1.5f);
		myAnim.SetBool("isDie", true);
		Invoke("IWasGone", 1.6f);
		_myLittleM.WeedsOut(mySeq, gameObject, true);
	}
	void IWasGone()
	{
		Destroy(gameObject);
	}
}
