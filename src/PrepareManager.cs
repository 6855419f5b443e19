using UnityEngine;
using UnityEngine.SceneManagement;

public class PrepareManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Waits 0.1 seconds so this scene can draw a frame before the load starts.
        Invoke("StartNextScene", 0.1f);

    }

    void StartNextScene()
    {
        SceneManager.LoadSceneAsync("PlayScene");
    }
}
