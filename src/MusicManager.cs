/*
 * Plays a background playlist from BGMClips through one AudioSource, with currentMusic as the
 * shared track index. Update moves to the next clip whenever musicFlag is set and the source has
 * stopped. The buttons and list entries change the index, and then refreshMusicList and
 * refreshMusicBar redraw the highlighted row and the title bar from that same index.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicManager : MonoBehaviour
{
    public MyLittleTManager _myLittleM;
    public bool musicFlag;
    public UnityEngine.UI.Text musicPlayBarComposerText;
    public UnityEngine.UI.Text musicPlayBarTitleText;
    public GameObject musicPlayBarPauseBtn;
    public GameObject musicPlayBarPlayBtn;
    public Transform musicListGroupTr;
    public Color deactive_composer_title_color;
    public Color deactive_time_color;
    public Color active_composer_title_color;
    public Color active_time_color;
    public AudioSource BGMAudio;
    public AudioClip[] BGMClips;
    public string[] BGMComposers;
    public string[] BGMTitles;
    public string[] BGMComposers_ko;
    public string[] BGMTitles_ko;
    public int currentMusic;

    private void Start()
    {

    }

    void Update()
    {
        // Auto-advance after a clip ends. Pausing clears musicFlag first, so a paused source is
        // not treated as a finished one.
        if (musicFlag && !BGMAudio.isPlaying)
        {
            nextBtnEvent();
        }
    }

    public void InitMusic(bool targetFlag)
    {
        musicFlag = targetFlag;
        if (musicFlag)
        {
            // Starts clip 0 only when music is enabled.
            BGMAudio.clip = BGMClips[0];
            BGMAudio.Play();
        }
        refreshMusicBar();
    }

    public void PauseBtnEvent()
    {
        musicFlag = false;
        BGMAudio.Pause();
        refreshMusicBar();
    }

    public void PlayBtnEvent()
    {
        musicFlag = true;
        BGMAudio.UnPause();
        refreshMusicBar();
    }

    public void nextBtnEvent()
    {
        currentMusic++;
        // Wraps around: with 3 clips, index 2 becomes 3 and then 0.
        if (currentMusic >= BGMClips.Length)
        {
            currentMusic = 0;
        }
        BGMAudio.clip = BGMClips[currentMusic];
        // While paused, the clip is only selected and not started.
        if (musicFlag)
        {
            BGMAudio.Play();
        }
        refreshMusicList();
        refreshMusicBar();
    }

    public void prevBtnEvent()
    {
        currentMusic--;
        if (currentMusic < 0)
        {
            // Wraps backwards, from 0 to the last clip.
            currentMusic = BGMClips.Length - 1;
        }
        BGMAudio.clip = BGMClips[currentMusic];
        if (musicFlag)
        {
            BGMAudio.Play();
        }
        refreshMusicList();
        refreshMusicBar();
    }

    public void MusicListBtn(int targetNum)
    {
        // Tapping the current track does nothing. Otherwise the chosen clip plays even if
        // musicFlag is false, and the ChangeMusic achievement is counted with the track number.
        if (currentMusic != targetNum)
        {
            currentMusic = targetNum;
            refreshMusicList();
            BGMAudio.clip = BGMClips[targetNum];
            BGMAudio.Play();
            refreshMusicBar();
            _myLittleM.addAchieve_cnt(AchieveTarget.ChangeMusic, targetNum);
        }
    }

    public void refreshMusicList()
    {
        // In each row, children 0 and 1 switch between the idle and active objects, and texts 2
        // and 3 are recoloured.
        for (int i = 0; i < musicListGroupTr.childCount; i++)
        {
            if (i == currentMusic)
            {
                musicListGroupTr.GetChild(i).GetChild(0).gameObject.SetActive(false);
                musicListGroupTr.GetChild(i).GetChild(1).gameObject.SetActive(true);
                musicListGroupTr.GetChild(i).GetChild(2).GetComponent<Text>().color = active_composer_title_color;
                musicListGroupTr.GetChild(i).GetChild(3).GetComponent<Text>().color = active_time_color;
            }
            else
            {
                musicListGroupTr.GetChild(i).GetChild(0).gameObject.SetActive(true);
                musicListGroupTr.GetChild(i).GetChild(1).gameObject.SetActive(false);
                musicListGroupTr.GetChild(i).GetChild(2).GetComponent<Text>().color = deactive_composer_title_color;
                musicListGroupTr.GetChild(i).GetChild(3).GetComponent<Text>().color = deactive_time_color;
            }
        }
    }

    public void refreshMusicBar()
    {
        // Uses the same index into BGMComposers and BGMTitles, so both arrays need an entry for
        // every clip.
        musicPlayBarTitleText.text = BGMComposers[currentMusic] + " - " + BGMTitles[currentMusic];
    }
}
