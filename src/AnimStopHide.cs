using UnityEngine;

/// <summary>
/// Hides the object once layer 0 of its Animator is in a state named "END".
/// </summary>
public class AnimStopHide : MonoBehaviour
{
    Animator myAnim;
    // Start is called before the first frame update
    void Start()
    {
        myAnim = this.GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if (myAnim == null)
        {
            myAnim = this.GetComponent<Animator>();
        }
        if (myAnim.GetCurrentAnimatorStateInfo(0).IsName("END"))
        {
            this.gameObject.SetActive(false);
        }
    }
}
