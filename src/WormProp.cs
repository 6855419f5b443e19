/*
 * A worm that moves by iTween between random local points, flipping its first child to face the
 * way it travels. When touched, it plays a get animation, adds one worm to the manager and
 * destroys itself.
 */
using UnityEngine;

public class WormProp : MonoBehaviour
{
	public MyLittleTManager _myLittleT;
	public FoodInform myFoodInform;
	public Vector2 minPos;
	public Vector2 maxPos;

	public float speed = 1f;

	Vector3 myTargetPos = Vector3.zero;
	public Animator myAnim;
	bool iwillHide;
	public Vector3 GetRandomPos()
	{
		return new Vector3(Random.Range(minPos.x, maxPos.x), Random.Range(minPos.y, maxPos.y), -36f);
	}
	public void InitWorm(MyLittleTManager m_myLittleT)
	{
		_myLittleT = m_myLittleT;
		FindNextPos();
	}
	public void FindNextPos()
	{
		// Vector3.zero marks that there is no current target, so calls made while moving do
		// nothing until ArriveDestination clears it.
		if (myTargetPos == Vector3.zero)
		{
			myTargetPos = GetRandomPos();
			if (transform.position.x < myTargetPos.x)
				transform.GetChild(0).localScale = Vector3.one;
			else
				transform.GetChild(0).localScale = new Vector3(-1, 1, 1);
			iTween.MoveTo(gameObject, iTween.Hash("position", myTargetPos, "speed", speed
						, "easetype", iTween.EaseType.linear, "islocal", true
						, "oncompletetarget", gameObject, "oncomplete", "ArriveDestination"));
		}
	}
	public void ArriveDestination()
	{
		// Once collected, arrival callbacks no longer start new moves.
		if (iwillHide)
			return;
		myTargetPos = Vector3.zero;
		FindNextPos();
	}
	public void touchMe()
	{
		if (iwillHide)
			return;
		iTween.Stop(gameObject);
		myAnim.SetTrigger("get");
		Invoke("DestroyMe", .37f);
		iwillHide = true;
		_myLittleT.AddWorm(1);
	}
	void DestroyMe()
	{
		Destroy(gameObject);
	}
}
