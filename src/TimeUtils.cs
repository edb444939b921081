/*
 * Gives whole seconds since the Unix epoch as an int, for the current UTC time or for a date first
 * converted to UTC.
 */
using System;
using UnityEngine;

public class TimeUtils
{
    public static int Now
    {
        get
        {
            return (int)DateTime.UtcNow.Subtract(_epoch).TotalSeconds;
        }
    }

    public static int getTime(DateTime date)
    {
        return (int)date.ToUniversalTime().Subtract(_epoch).TotalSeconds;
    }

    private static DateTime _epoch = new DateTime(1970, 1, 1);
}
