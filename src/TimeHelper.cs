/*
 * Static time helpers that convert a millisecond count into seconds, minutes, hours or days, and
 * format a number of seconds as a zero-padded clock string.
 */
using UnityEngine;

public class TimeHelper
{
	public static System.DateTime dt1970 = new System.DateTime(1970,1,1);

    /// <summary>
    /// timeStamp is read as milliseconds, and any type other than "minute", "hour" or "day" yields
    /// seconds: 90000 gives 90, or 1.5 with "minute".
    /// </summary>
    public static double ConvertTime(long timeStamp, string type = "second")
    {
        double d = 0;
        System.TimeSpan diff = System.TimeSpan.FromMilliseconds(timeStamp);
        switch (type)
        {
            case "minute":
                d = diff.TotalMinutes;
                break;
            case "hour":
                d = diff.TotalHours;
                break;
            case "day":
                d = diff.TotalDays;
                break;
            default:
                d = diff.TotalSeconds;
                break;
        }
        return d;
    }

    /// <summary>
    /// Hours do not wrap at 24, and the hour part is left out when it is zero: 3725 gives "01 : 02
    /// : 05" and 125 gives "02 : 05".
    /// </summary>
    public static string ConverSecondToText(int second)
    {
        int hour = second / 3600;
        int minute = (second % 3600) / 60;
        int sec = (second % 3600) % 60;
        string houStr = "00";
        string minStr = "00";
        string secStr = "00";
        if (hour < 10)
        {
            houStr = "0" + hour;
        }
        else
        {
            houStr = hour.ToString();
        }
        if (minute < 10)
        {
            minStr = "0" + minute;
        }
        else
        {
            minStr = minute.ToString();
        }
        if (sec < 10)
        {
            secStr = "0" + sec;
        }
        else
        {
            secStr = sec.ToString();
        }
        if (hour > 0)
        {
            return houStr + " : " + minStr + " : " + secStr;
        }
        else
        {
            return minStr + " : " + secStr;
        }
    }

}
