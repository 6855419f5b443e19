/*
 * Activates targetObj when this object is disabled, then clears the reference so later disables do
 * nothing.
 */
using UnityEngine;

public class DeactiveTimeOtherOn : MonoBehaviour
{
    public GameObject targetObj;
    private void OnDisable()
    {
        if (targetObj != null)
        {
            targetObj.SetActive(true);
        }
        targetObj = null;
    }
}
