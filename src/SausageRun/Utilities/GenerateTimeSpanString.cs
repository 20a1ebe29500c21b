/*
 * Formats a TimeSpan as compact labels such as "1d 2h 3m". Each component is clamped at zero, so a
 * negative span prints zeros rather than minus signs. The components are the TimeSpan's own
 * fields, so hours stay within 0 to 23 and minutes and seconds within 0 to 59.
 */
using System;

namespace SausageRun.Utilities
{
  public static class GenerateTimeSpanString
  {
    public static string HoursMinutesSeconds(TimeSpan time)
    {
      // Example: 1 day 2 hours 5 minutes 9 seconds yields "2h 5m 9s", since Hours excludes whole
      // days.
      int hours = time.Hours < 0 ? 0 : time.Hours;
      int minutes = time.Minutes < 0 ? 0 : time.Minutes;
      int seconds = time.Seconds < 0 ? 0 : time.Seconds;
      return hours.ToString() + "h " + minutes.ToString() + "m " + seconds.ToString() + "s";
    }

    public static string DayHoursMinutesSeconds(TimeSpan time)
    {
      int days = time.Days < 0 ? 0 : time.Days;
      int hours = time.Hours < 0 ? 0 : time.Hours;
      int minutes = time.Minutes < 0 ? 0 : time.Minutes;
      int seconds = time.Seconds < 0 ? 0 : time.Seconds;
      return days.ToString() + "d " + hours.ToString() + "h " + minutes.ToString() + "m " + seconds.ToString() + "s";
    }

    public static string DayHoursMinutes(TimeSpan time)
    {
      int days = time.Days < 0 ? 0 : time.Days;
      int hours = time.Hours < 0 ? 0 : time.Hours;
      int minutes = time.Minutes < 0 ? 0 : time.Minutes;
      return days.ToString() + "d " + hours.ToString() + "h " + minutes.ToString() + "m";
    }

    public static string DayHours(TimeSpan time)
    {
      int days = time.Days < 0 ? 0 : time.Days;
      int hours = time.Hours < 0 ? 0 : time.Hours;
      return days.ToString() + "d " + hours.ToString() + "h";
    }

    /// <summary>
    /// Pads values below 10 with a leading zero; for example, 7 becomes "07".
    /// </summary>
    private static string Prefixed(int value)
    {
      return value < 10 ? "0" + value.ToString() : value.ToString();
    }
  }
}
