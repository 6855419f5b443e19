using UnityEngine;
using UnityEngine.UI;

public class RainCloud : MonoBehaviour
{   
    // Start is called before the first frame update
    void Start()
    {
        Invoke("ReadyToDisapear",3.0f);
    }
    /// <summary>
    /// Child 1 must hold the ParticleSystem and child 0 the faded graphic; lifetime is about 4 s (3
    /// + 0.5 delay + 0.5 fade).
    /// </summary>
    void ReadyToDisapear()
    {
        //! (0) 파티클을 없앰
        transform.GetChild(1).gameObject.GetComponent<ParticleSystem>().Stop();
        iTween.ColorTo(transform.GetChild(0).gameObject, iTween.Hash("a", 0.0f, "time", 0.5f, "delay", 0.5f, "oncompletetarget", gameObject, "oncomplete", "DisappearMe"));        
    }

     //! 이미지와 글자를 없앰
    void DisappearMe()
    {
        Destroy(gameObject);
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }
}
