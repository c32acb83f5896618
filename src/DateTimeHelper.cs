/*
 * Gives the local time and the seconds left until the end of the local day.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DateTimeHelper
{
    public static int TimeEndOfDay(){
        DateTime now = GetTimeNow();
        DateTime end = new DateTime(now.Year, now.Month, now.Day, 23, 59,59,999);
        // At 23:00:00 this returns 3599, since the end is 23:59:59.999 and the cast drops the
        // fraction.
        return (int)(end - now).TotalSeconds;
    }
    public static DateTime GetTimeNow(){
    	return DateTime.Now;
    }

    public static DateTime GetTimeNow(long ticks)
    {
        return new DateTime(ticks);
    }
}
