/*
 * Shows how long is left until the next midnight as localised text in the leaderboard timer. Each
 * pass of UpdateTimeServer starts a server request but reads networkDateTimeDay at once, so it
 * uses whatever an earlier request stored; before any reply arrives that is the default DateTime.
 * The pass then builds the countdown, writes it to the UI and schedules the next pass every 0.5 s
 * of real time while the leaderboard panel is open.
 */
using UnityEngine;
using System.Collections;
using System;

public class ServerTime : MonoBehaviour
{
    public static ServerTime instance;

    public DateTime networkDateTimeDay;

    public DateTime networkDateTime;

    public string endTimeAward;

    [HideInInspector]
    public int _h, _m;

    TimeSpan t;

    private void Awake()
    {
        instance = this;
    }

    IEnumerator Start()
    {
        // ToEndServer begins the first countdown pass half a second after start.
        yield return new WaitForSeconds(0.5f);
        ToEndServer();
    }

    public IEnumerator RequestTime()
    {
        WWW timeWWW = new WWW("http://gameserver.example/Slope/requestTime.php");
        yield return timeWWW;
        // A reply that is not a date keeps the time stored before.
        DateTime dateTime;
        if (DateTime.TryParse(timeWWW.text, out dateTime))
            networkDateTimeDay = dateTime;
    }

    public void ToEndServer()
    {
        StartCoroutine(UpdateTimeServer());
    }


    DateTime GetNetworkTimeServer()
    {
        StartCoroutine(RequestTime());
        // Returns before the request just started can finish.
        return networkDateTimeDay;
    }

    IEnumerator UpdateTimeServer()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        // Only the time of day survives the formatting, and parsing a time-only string fills in
        // the current local date. So the date comes from the device and the clock from the server.
        DateTime _time = Convert.ToDateTime(GetNetworkTimeServer().ToString("HH:mm:ss"));
        DateTime _endTimeServer;

        // On the last day of a month the next midnight is the first of the following month. For
        // example, January 31 rolls over to February 1.
        if (_time.Day != DateTime.DaysInMonth(_time.Year, _time.Month))
        {
            _endTimeServer = new DateTime(_time.Year, _time.Month, _time.Day + 1, 0, 0, 0);
        }
        else
        {
            _endTimeServer = new DateTime(_time.Year, _time.Month, 1, 0, 0, 0).AddMonths(1);
        }

        // The gap is at most a day, so it is counted in whole hours up to 24. For example, 22:15:30
        // leaves 1 h 44 m 30 s, which is shown with hours because the hour count is at least 1.
        TimeSpan ts = _endTimeServer.Subtract(_time);
        int _hour = (int)ts.TotalHours;
        int _minute = ts.Minutes;

        _h = _hour;
        _m = _minute;

        if (_hour >= 1)
        {
            endTimeAward = string.Format("{0}"+ LocalizationManager.GetWord("h") + " {1}"+ LocalizationManager.GetWord("m") + " {2}" + LocalizationManager.GetWord("s"), _hour, _minute, ts.Seconds);
        }
        else
        {
            if (_minute >= 1)
            {
                endTimeAward = string.Format("{0}" + LocalizationManager.GetWord("m") + " {1}" + LocalizationManager.GetWord("s"), _minute, ts.Seconds);
            }
            else
            {
                // Under a minute, only the seconds are shown.
                endTimeAward = string.Format("{0}" + LocalizationManager.GetWord("s"), ts.Seconds);
            }
        }

        UIMenu.instance.timerServer.text = endTimeAward;

        // Once the panel is closed the loop stops, and ToEndServer must be called again to restart
        // it.
        if (UIMenu.instance.panelLeaderboard.activeSelf)
            StartCoroutine(UpdateTimeServer());
    }

    /// <summary>
    /// Returns the text from the last countdown pass.
    /// </summary>
    public static string TimeToEndDay()
    {
        return instance.endTimeAward;
    }
}
