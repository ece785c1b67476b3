using System;
using System.Globalization;

public static class DateTimeUtils
{
    /// <summary>
    /// The moment of a date ("yyyy-MM-dd") at a time of that day ("HH:mm" or "HH:mm:ss"; hours past 23 run into the next day)
    /// </summary>
    public static DateTime ConvertToFullDateTime(string date, string time)
    {
        var day = DateTime.ParseExact(date, "yyyy-MM-dd", CultureInfo.InvariantCulture);
        var parts = time.Split(':');
        var seconds = parts.Length > 2 ? int.Parse(parts[2]) : 0;
        return day.AddHours(int.Parse(parts[0])).AddMinutes(int.Parse(parts[1])).AddSeconds(seconds);
    }
}
