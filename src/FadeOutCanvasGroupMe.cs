/*
 * After an optional delay, either counts targetTime down and deactivates (onlyDeactive), or fades
 * the CanvasGroup alpha from 1 to 0 over targetTime, then deactivates or destroys. With
 * moveupSpeed above zero it drifts upward meanwhile. Both modes restart on every enable.
 */
using UnityEngine;

public class FadeOutCanvasGroupMe : MonoBehaviour
{
    public float targetTime = 1f;
    public bool onlyDeactive = false;
    public bool destroyFlag = false;
    public float moveupSpeed = 0;
    public float delay = 0;
    float dTime;//딜레이 타임
    float cTime;//켜진 후 흐른 시간
    private void OnEnable()
    {
        if(onlyDeactive)
        {
            cTime = targetTime;
        }
        else
            GetComponent<CanvasGroup>().alpha = 1f;
        dTime = delay;
    }

    // Update is called once per frame
    void Update()
    {
        if(dTime> 0)
        {
            dTime -= Time.deltaTime;
            return;
        }
        if(moveupSpeed > 0)
        {
            this.transform.Translate(Vector3.up*moveupSpeed*Time.deltaTime);
        }
        if(onlyDeactive)
        {
            cTime -= Time.deltaTime;
            if(cTime<=0)
            {
                this.gameObject.SetActive(false);
            }
        }
        else
        {
            // A linear fade; with targetTime 2 at 60 fps, alpha drops about 0.0083 per frame and
            // reaches 0 after about 2 s.
            GetComponent<CanvasGroup>().alpha -= Time.deltaTime / targetTime;
            if (GetComponent<CanvasGroup>().alpha <= 0)
            {
                if (destroyFlag == false)
                    this.gameObject.SetActive(false);
                else
                    Destroy(this.gameObject);
            }
        }
        
    }
}
