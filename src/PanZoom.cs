/*
 * Camera control. A two-finger pinch or the mouse wheel zooms by changing mainCamera's
 * orthographic size. A one-finger or mouse drag pans this transform once zoomed in below
 * fixedOrtho. Position is clamped each frame to keep the view inside cameraBounds. fixCamFlag or
 * guideMode switches all input off. UpdateBounds caches the collider's limits and must be called
 * again when the bounds collider changes.
 */
using UnityEngine;

public class PanZoom : MonoBehaviour
{
    public Camera mainCamera;
    public float zoomOutMin = 3.6f;
    public float zoomOutMax = 36f;

    public float fixedOrtho = 11.63f;
    private Vector3 touchStart;
    public Transform cameraPosGroupTr;
    
    public bool guideMode = false;
    //-------고정되는 모드
    public bool fixCamFlag = false;
    //경계 콜라이더
    public BoxCollider2D cameraBounds;
    /// <summary>
    /// Cached by UpdateBounds; later changes to the collider are not seen until it is called again.
    /// </summary>
    private Vector3 min;
    private Vector3 max;

    private void Start()
    {
        UpdateBounds(cameraBounds);
    }
    // Update is called once per frame
    void Update()
    {
        if (fixCamFlag)
            return;

        if (guideMode)//가이드 모드면 줌 안함
            return;

        if (Input.GetMouseButtonDown(0))
        {
            // The world point under the pointer when pressed; dragging moves the camera so this
            // point stays under the finger.
            touchStart = mainCamera.ScreenToWorldPoint(Input.mousePosition);
        }

        if (Input.touchCount == 2)
        {
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            Vector3 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector3 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
            float deltaMagDiff = touchDeltaMag - prevTouchDeltaMag;

            // Spreading the fingers gives a positive value and shrinks the size; a spread from 300
            // to 350 pixels lowers it by 0.5.
            zoom(deltaMagDiff * 0.01f);
            // Zero marks the anchor as unset, so the next one-finger drag sets a new one instead
            // of jumping.
            touchStart = Vector3.zero;
        }
        else if (Input.GetMouseButton(0))//카메라 고정 모드면 패닝도 되지 않음.
        {
            if (mainCamera.orthographicSize < fixedOrtho)//어느정도 이하로 늘어나면 패닝으로 변경.
            {
                if (touchStart == Vector3.zero)
                {
                    touchStart = mainCamera.ScreenToWorldPoint(Input.mousePosition);
                }
                Vector3 direction = touchStart - mainCamera.ScreenToWorldPoint(Input.mousePosition);
                // cameraWidth is the half-width (size × aspect) and cameraHeight is the full
                // height; at size 5 on 1920×1080 they are about 8.89 and 10.
                float cameraWidth = mainCamera.orthographicSize * ((float)Screen.width / Screen.height);
                float cameraHeight = 2f * mainCamera.orthographicSize;
                // When the view is larger than the bounds, panning is skipped.
                if (cameraBounds.bounds.size.x < cameraWidth * 2 || cameraBounds.bounds.size.y < cameraHeight)
                {
                    return;
                }//현재카메라영역이 설정보다 작으면 필요없
                transform.position += direction;
            }
            else//기본 orthosize보다 늘어나면(작은화면) 시점을 가운데로 붙임.
            {
                // While zoomed out, pulls the camera's local offset 11% toward its parent's centre
                // each frame, for example 1.0, 0.89, 0.79.
                mainCamera.transform.localPosition = new Vector3(mainCamera.transform.localPosition.x * 0.89f, mainCamera.transform.localPosition.y * 0.89f, mainCamera.transform.localPosition.z);
            }
        }

        zoom(Input.GetAxis("Mouse ScrollWheel"));

        //--------드래그로 이동하거나 줌을 했을 때 범위 체킹하여 넘어가지 않도록함. (테두리 표시보고, 위치조정)
        float cameraWidth2 = mainCamera.orthographicSize * ((float)Screen.width / Screen.height);
        float cameraHeight2 = 2f * mainCamera.orthographicSize;
        float x = transform.position.x;
        float y = transform.position.y;
        // Limits the centre so the view edges stay inside the bounds; with bounds from −20 to 20
        // and a half-width of 8.89, x stays between −11.11 and 11.11.
        x = Mathf.Clamp(x, min.x + cameraWidth2, max.x - cameraWidth2);
        y = Mathf.Clamp(y, min.y + mainCamera.orthographicSize, max.y - mainCamera.orthographicSize);
        // If the view already exceeds the bounds, the position is left unchanged.
        if (cameraBounds.bounds.size.x < cameraWidth2 * 2 || cameraBounds.bounds.size.y < cameraHeight2)
            return;
        transform.position = new Vector3(x, y, transform.position.z);

    }

    /// <summary>
    /// A negative increment enlarges the view. It first recentres the camera's local x and is
    /// dropped when the view already exceeds the bounds; positive increments always apply.
    /// </summary>
    void zoom(float increment)
    {
        //화면이 확대된 상태로 따로 또는 조작 중간에 화면회전 등을 하지 않는 이상... 특별히 조작해주지 않아도 될듯... 
        if (increment < 0)
        {
            mainCamera.transform.localPosition = new Vector3(mainCamera.transform.localPosition.x * 0.89f, mainCamera.transform.localPosition.y, mainCamera.transform.localPosition.z);
            float cameraWidth2 = mainCamera.orthographicSize * ((float)Screen.width / Screen.height);
            float cameraHeight2 = 2f * mainCamera.orthographicSize;
            if (cameraBounds.bounds.size.x < cameraWidth2 * 2 || cameraBounds.bounds.size.y < cameraHeight2)
                return;//뷰포트가 콜리젼 보더보다 크면 줌인 안함/줌아웃은 허용
        }
        else
        {
            mainCamera.transform.localPosition = new Vector3(mainCamera.transform.localPosition.x, mainCamera.transform.localPosition.y, mainCamera.transform.localPosition.z);
        }

        // Subtracts the increment and keeps the size between zoomOutMin and zoomOutMax; an
        // increment of 0.5 at size 10 gives 9.5.
        mainCamera.orthographicSize = Mathf.Clamp(mainCamera.orthographicSize - increment, zoomOutMin, zoomOutMax);

    }

    public void UpdateBounds(BoxCollider2D target)
    {
        cameraBounds = target;
        min = cameraBounds.bounds.min;
        max = cameraBounds.bounds.max;

    }
}
