using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Destroys its object target_time seconds after Start. Changing target_time after Start has no
/// effect.
/// </summary>
public class DestroyMe : MonoBehaviour
{
    public float target_time = 3f;
    // Start is called before the first frame update
    void Start()
    {
        Invoke("DestroyM", target_time);
    }

    void DestroyM()
    {
        Destroy(this.gameObject);
    }
}
