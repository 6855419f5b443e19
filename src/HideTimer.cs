/*
 * Counts down from t_time each time the object is enabled, draining a Filled Image's fillAmount
 * from 1 to 0 proportionally, then deactivates its own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideTimer : MonoBehaviour
{
    public float t_time;
    private float r_time;
    public Image myImage;
    private bool fillAmountFlag;

    private void OnEnable()
    {
        r_time = t_time;

        if(myImage != null)
        {
            if(myImage.type == Image.Type.Filled)
            {
                fillAmountFlag = true;
                myImage.fillAmount = 1f;
            }
        }
    }

    private void Update()
    {
        r_time -= Time.deltaTime;
        // When t_time is 0, r_time drops to 0 or below on the first frame, so the division is
        // never reached.
        if (r_time > 0f)
        {
            if (fillAmountFlag) myImage.fillAmount = r_time / t_time;
        }
        else DeactiveMe();
    }

    private void DeactiveMe()
    {
        gameObject.SetActive(false);
    }
}
