using System;

// The server time (declared here; its behaviour comes with the my-room daily issue).
public class TimeManager : Singleton<TimeManager>
{
    public bool isSuccess;

    public DateTime Now
    {
        get { return DateTime.Now; }
    }

    public void startGetServerTime()
    {
    }
}
