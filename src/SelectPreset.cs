/*
 * Lets the player browse presets with left and right arrows, previewing each preset's sprite and
 * button label, then pick one through a select step followed by confirm or cancel. Confirming
 * passes the index to DataManager.SetPreset, and one second later this panel is replaced by the
 * guide.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectPreset : MonoBehaviour
{
    public DataManager _dM;

    [Header("Guide")]
    public GuideManager _guideM;
    public Text selectText;
    public Image presentImg;

    public GameObject leftBtn;
    public GameObject rightBtn;

    public GameObject selectBtn;
    public GameObject cancelBtn;
    public GameObject confirmBtn;

    public GameObject flash_slowObj;

    /// <summary>
    /// This index stays within 0..2 only because refreshSelectUI hides the arrow at each end, so
    /// the three arrays need at least three entries.
    /// </summary>
    public int currentPreset;
    public Sprite[] presetSprites;
    public string[] presetBtnTexts;
    public string[] presetSelectTexts;

    // Start is called before the first frame update
    void Start()
    {
        refreshSelectUI();
    }

    void refreshSelectUI()
    {
        // For example, at 0 the left arrow is hidden, at 1 both arrows show, and at 2 the right
        // arrow is hidden.
        if (currentPreset == 0)
        {
            leftBtn.SetActive(false);
        }
        else
        {
            leftBtn.SetActive(true);
        }

        if (currentPreset == 2)
        {
            rightBtn.SetActive(false);
        }
        else
        {
            rightBtn.SetActive(true);
        }

        presentImg.sprite = presetSprites[currentPreset];
        presentImg.SetNativeSize();  
        selectBtn.transform.GetChild(0).GetComponent<Text>().text = presetBtnTexts[currentPreset];
        // Entry 6 is the default prompt, which CancelPresetEvent restores.
        selectText.text = _dM.uILanguageData.select_preset[6];
    }

    public void LeftEvent()
    {
        currentPreset--;
        refreshSelectUI();
        _guideM._mylittleTM.SoundPlay(SoundTarget.BtnSound);
    }


    public void RightEvent()
    {
        currentPreset++;
        refreshSelectUI();
        _guideM._mylittleTM.SoundPlay(SoundTarget.BtnSound);
    }

    public void SelectPresetEvent()
    {
        // All three browsing buttons are hidden so the index cannot change while a choice waits
        // for confirmation.
        leftBtn.SetActive(false);
        rightBtn.SetActive(false);
        selectBtn.SetActive(false);
        confirmBtn.SetActive(true);
        cancelBtn.SetActive(true);
        selectText.text = presetSelectTexts[currentPreset];
        _guideM._mylittleTM.SoundPlay(SoundTarget.BtnSound);
    }

    public void CancelPresetEvent()
    {
        // refreshSelectUI restores only the arrows, so the select button is re-enabled separately.
        refreshSelectUI();
        selectBtn.SetActive(true);
        confirmBtn.SetActive(false);
        cancelBtn.SetActive(false);
        selectText.text = _dM.uILanguageData.select_preset[6];
        _guideM._mylittleTM.SoundPlay(SoundTarget.BtnCloseSound);
    }


    public void ConfirmPresetEvent()
    {
        flash_slowObj.SetActive(true);
        // Hiding confirm and cancel during the one-second delay keeps the choice from being
        // confirmed or cancelled again.
        confirmBtn.SetActive(false);
        cancelBtn.SetActive(false);
        Invoke("HideMe", 1.0f);

        _dM.SetPreset(currentPreset);
        _guideM._mylittleTM.SoundPlay(SoundTarget.BtnSound);
    }


    void HideMe()
    {
        // The guide is activated and initialised before this panel deactivates itself.
        _guideM.gameObject.SetActive(true);
        _guideM.InitGuide();
        this.gameObject.SetActive(false);
    }
}
