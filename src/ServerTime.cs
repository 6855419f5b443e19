using Assets.UTime;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ServerTime : MonoBehaviour
{
    public delegate void onCheckFunction();
    public event onCheckFunction onCheckEvent;

    public bool bPaused = false;
    public bool offlineFlag;

    public Text testTimer;
    public Image testOnlineMark;

    public DateTime Now;

    //! 4바이트의 시간 데이터를 처리하는! 반전? 시키는 내용
    static UInt32 SwapEndianness(ulong x)
    {
        // Reverses the byte order of the low 32 bits: 0x12345678 becomes 0x78563412.
        return (UInt32)(((x & 0x000000ff) << 24) +
                       ((x & 0x0000ff00) << 8) +
                       ((x & 0x00ff0000) >> 8) +
                       ((x & 0xff000000) >> 24));
    }

    //웹에서 시간 호출. 안드로이드에 부정확한 시간을 넘겨주면 출석체크 혹은 몇몇 시간 계산에 문제가 발생함.
    public void GetNetworkTime()
    {        
        UTime.GetUtcTimeAsync(OnTimeReceived);
    }
    //!1초 마다 해주는 내용
    void AddSecond()
    {
        // Now is only a local count between syncs; ticks are skipped while paused, which is why
        // OnFocusApp resyncs.
        if (!bPaused)
        {
            //초시계처럼 동작
            Now = Now.AddSeconds(1.0f);
        }
    }

    void Start()
    {
        GetNetworkTime();
        InvokeRepeating("AddSecond", 1.0f, 1.0f);//!실행된(게임위 위에있는)때 부터해서 1초간격으로 호출한다.
    }//!앱 밖에서 보고있을때는 정지,

    private void OnTimeReceived(bool success, string error, DateTime time)
    {        
        if (success)
        {
            Now = time.ToLocalTime();
            offlineFlag = false;
        }
        else//! 오프라인 중임
        {
            // On failure Now keeps its last value, or DateTime's default if never synced.
            offlineFlag = true;
        }
    }

    public void OnPauseApp()
    {
        bPaused = true;
    }

    public void OnFocusApp()
    {
        if(bPaused)
        {
            bPaused = false;
            GetNetworkTime();
        }
    }
}
