/*
 * Counts targetCooltime down from each enable and deactivates the object at zero. Unless onlyHide
 * is set, it also shrinks the Image fillAmount from 1 to 0, for example to 0.75 after 0.25 s of a
 * 1 s cooldown.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoolTimeHide : MonoBehaviour
{
    public float targetCooltime = 1f;
    float cTime = 0;
    Image myImage;
    public bool onlyHide = false;
    private void OnEnable()
    {
        cTime = targetCooltime;
        if (onlyHide)
            return;
        myImage = GetComponent<Image>();
        myImage.fillAmount = 1f;
    }
    void Update()
    {
        cTime -= Time.deltaTime;
        if (cTime > 0)
        {
            if (onlyHide)
                return;
            myImage.fillAmount = cTime / targetCooltime;
        }else
        {
            this.gameObject.SetActive(false);
        }    
    }
}
