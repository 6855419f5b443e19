/*
 * A draggable tool that is parented to a frame and starts at spawnLocalPoint. Pressing it hides
 * its sprite, locks the camera through the manager's pan-zoom flag and stops its tween. Dragging
 * makes it follow the mouse. Releasing undoes the first two and tweens it back to the spawn point
 * in local space.
 */
using UnityEngine;

public class Sickle : MonoBehaviour
{
	public float moveSpeed = 1f;
	public MyLittleTManager _myLittleM;

	private bool pressed;
	public Vector3 spawnLocalPoint;

	public Animator myAnim;

	public void Init(GameObject targetFrameObj)
	{
		transform.parent = targetFrameObj.transform;
		transform.localPosition = spawnLocalPoint;
	}
	public void MoveStop()
	{

	}
	
	public void SickleMouseDown()
	{
		pressed = true;
		_myLittleM._panZoom.fixCamFlag = true;
		iTween.Stop(gameObject);
		GetComponent<SpriteRenderer>().enabled = false;
		myAnim.SetBool("Down", true);
	}
	public void SickleMouseUp()
	{
		pressed = false;
		_myLittleM._panZoom.fixCamFlag = false;
		GetComponent<SpriteRenderer>().enabled = true;
		iTween.MoveTo(gameObject, iTween.Hash("position", spawnLocalPoint
							, "speed", 9.7f
							, "islocal", true
							, "easetype", iTween.EaseType.linear
							, "oncompletetarget", gameObject
							, "oncomplete", "MoveStop"));
		myAnim.SetBool("Down", false);
	}
	public void SickleMouseDrag()
	{
		// Drag input is ignored unless a press was recorded first.
		if (pressed)
		{
			// Vector2.Lerp clamps t to 0..1, so the default moveSpeed of 1 puts the tool right on
			// the mouse's world point, and 0.5 would put it halfway from the parent.
			Vector3 pos = Vector2.Lerp(transform.parent.position, Camera.main.ScreenToWorldPoint(Input.mousePosition), moveSpeed);
			pos.z = -21;
			transform.position = pos;
		}
	}
}
