/*
 * Fetches the time once from the Date header of a time server's response. Afterwards Now is that
 * time plus the real seconds elapsed since it arrived, and until a fetch succeeds Now is the
 * device clock.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary> 서버 시간 (응답의 Date 헤더) 을 한 번 받아 이어서 흐르게 함 </summary>
public class TimeManager : Singleton<TimeManager>
{
    const string timeURL = "http://time.game.example/time";

    public bool isSuccess;
    DateTime serverTime;
    float receivedAt;

    public DateTime Now
    {
        // realtimeSinceStartup ignores Time.timeScale and the device clock, so changing either
        // does not move Now.
        get { return isSuccess ? serverTime.AddSeconds(Time.realtimeSinceStartup - receivedAt) : DateTime.Now; }
    }

    public void startGetServerTime()
    {
        StartCoroutine(getServerTime());
    }

    IEnumerator getServerTime()
    {
        WWW www = new WWW(timeURL);
        yield return www;

        string date;
        if (string.IsNullOrEmpty(www.error) && www.responseHeaders.TryGetValue("Date", out date)) {
            serverTime = DateTime.Parse(date);
            receivedAt = Time.realtimeSinceStartup;
            isSuccess = true;
        }
        else {
            Debug.LogError("TimeManager : no server time. " + www.error);
        }
        www.Dispose();
    }
}
