/// <summary>
/// Formats a second count as zero-padded mm:ss, or as hh:mm:ss when hours are non-zero or
/// requested.
/// </summary>
public class TimeFormat
{ 
    public static string formatDigit(int value)
    {
        if (value < 10)
            return "0" + value.ToString();
        return value.ToString();
    }

    public static string secondsToTime(int total_seconds, bool show_hours=false)
    {
        int sec = total_seconds % 60;
        int minutes = total_seconds / 60;
        int hours = minutes / 60;
        minutes = minutes % 60;
        if (hours == 0 && !show_hours)
            return formatDigit(minutes) + ":" +
                formatDigit(sec);

        // Hours do not wrap at a day: 90000 gives "25:00:00", and 3725 gives "01:02:05".
        return
            formatDigit(hours) + ":" +
            formatDigit(minutes) + ":" +
            formatDigit(sec);
    }
}
