/*
 * Moves the camera's orthographic size toward a target by a fixed 0.1 per frame once SetOrthoSize
 * is called, and stops when it is within 0.1 of the target. For example, going from 14.73 to 11.63
 * takes about 31 frames, whatever the frame rate.
 */
using UnityEngine;

public class CameraZoom : MonoBehaviour
{
    public float orthoSize = 14.73f;
    public bool orthoFlag = false;
    public Camera myCam;

    public void SetOrthoSize(float targetF)
    {
        orthoSize = targetF;
        orthoFlag = true;
    }
    private void Update()
    {
        if(orthoFlag)
        {
            if(myCam.orthographicSize - orthoSize > 0.1f)
            {
                myCam.orthographicSize -= 0.1f;
            }else if(myCam.orthographicSize - orthoSize < -0.1f)
            {
                myCam.orthographicSize += 0.1f;
            }
            else
            {
                orthoFlag = false;
            }
        }
    }
}
