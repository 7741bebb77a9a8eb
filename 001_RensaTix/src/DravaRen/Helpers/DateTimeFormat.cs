/*
 * Turns timestamps, distances and byte counts into short display strings, with Korean wording for
 * relative times and metre units. The relative-time formatters measure the span from now back to
 * the given time. They pick, in this order, yesterday, just now, minutes ago, hours ago, or a date
 * or time fallback. DistanceFormat and FileSizeFormat share one scheme: take the base-1000
 * logarithm, clamp it to the last suffix, and print at most one decimal.
 */
using System;
using DravaRen.Data;

namespace DravaRen.Helpers;

public class DateTimeFormat
{
    /// <summary>
    /// Utc subtracts date from DateTime.UtcNow; Local and Unspecified subtract it from
    /// DateTime.Now. DateTime subtraction ignores Kind, so a date whose real kind differs from the
    /// argument gives a span shifted by the UTC offset.
    /// </summary>
    public static string EasyFormat(DateTime date, DateTimeKind  kind = DateTimeKind.Utc)
    {
        try
        {
            string retValue = null;
            // This first span survives only when kind is none of the three defined values.
            var ts = DateTime.UtcNow - date.ToLocalTime();
            switch (kind)
            {
                case DateTimeKind.Utc:
                    retValue = date.ToLocalTime().ToShortTimeString();
                    ts = DateTime.UtcNow - date;
                    break;
                case DateTimeKind.Local:
                    retValue = date.ToLocalTime().ToShortTimeString();
                    ts = DateTime.Now - date;
                    break;
                case DateTimeKind.Unspecified:
                    retValue = date.ToLocalTime().ToShortTimeString();
                    ts = DateTime.Now - date;
                    break;
            }
            // ts.Days == 1 covers spans from 24 up to 48 hours. For example, 45 seconds gives the
            // just-now text, 2 h 30 min gives "2 시간전", and 3 days gives yyyy.MM.dd. A future date
            // less than a day ahead falls into the same branches with zero or negative counts.
            if (ts.Days == 1)
            {
                retValue = "어제 " + date.ToLocalTime().ToShortTimeString();
            }
            else
            {
                if (ts.Days == 0)
                {
                    if (ts.Hours == 0)
                    {
                        retValue = $"{ts.Minutes} 분전";
                        if (ts.Minutes == 0)
                        {
                            retValue = "방금";
                        }
                    }
                    else
                    {
                        retValue = $"{ts.Hours} 시간전";
                    }
                }
                else
                {
                    retValue = date.ToLocalTime().ToString("yyyy.MM.dd") ?? "";
                }
            }


            return retValue;
        }

        catch (Exception e)
        {
           
            // Any exception returns an empty string instead of propagating.
            return string.Empty;
        }
        
    }

    /// <summary>
    /// All three kinds take the same path: the UTC instant is converted to local time. Kind
    /// therefore has no effect, and the result is a long date without a time.
    /// </summary>
    public static string EasyFormat(DateTimeOffset date, DateTimeKind kind = DateTimeKind.Utc)
    {
       
        try
        {
            DateTime dataTime = date.UtcDateTime;

            switch (kind)
            {
                case DateTimeKind.Unspecified:
                    dataTime = dataTime.ToLocalTime();
                    break;
                case DateTimeKind.Local:
                    dataTime = dataTime.ToLocalTime();
                    break;
                case DateTimeKind.Utc:
                    dataTime = dataTime.ToLocalTime();
                    break;
            }

            return dataTime.ToLongDateString();
        }

        catch (Exception e)
        {
           
            return string.Empty;
        }



    }

    /// <summary>
    /// Uses the same buckets as EasyFormat, but a span of two or more days, or a negative day
    /// count, falls back to the short local date. DateTimeOffset subtraction compares UTC instants,
    /// so UtcNow and Now yield the same span and kind does not change it.
    /// </summary>
    public static string SimpleEasyFormat(DateTimeOffset date, DateTimeKind kind = DateTimeKind.Utc)
    {
        string retValue = null;
        var ts = DateTime.Now - date.ToLocalTime().DateTime;

        switch(kind)
        {
            case DateTimeKind.Utc:
                retValue = date.ToLocalTime().DateTime.ToShortTimeString();
                ts = DateTimeOffset.UtcNow - date;
                break;
            case DateTimeKind.Local:
                retValue = date.ToLocalTime().DateTime.ToShortTimeString();
                ts = DateTimeOffset.Now - date;
                break;
            case DateTimeKind.Unspecified:
                retValue = date.ToLocalTime().DateTime.ToShortTimeString();
                ts = DateTimeOffset.Now - date;
                break;
        }
        if(ts.Days == 1)
        {
            retValue = "어제 " + date.ToLocalTime().DateTime.ToShortTimeString();
        }
        else
        {
            if(ts.Days == 0)
            {
                if(ts.Hours == 0)
                {
                    retValue = $"{ts.Minutes} 분전";
                    if(ts.Minutes == 0)
                    {
                        retValue = "방금";
                    }
                }
                else
                {
                    retValue = $"{ts.Hours} 시간전";
                }
            }
            else
            {
                retValue = date.ToLocalTime().DateTime.ToShortDateString() ?? "";
            }
        }

       
        return retValue;
    }

    /// <summary>
    /// Identical to SimpleEasyFormat, except that spans outside the relative buckets fall back to
    /// the short local time alone, with no date.
    /// </summary>
    public static string EasyFormatTimeOnly(DateTimeOffset date, DateTimeKind kind = DateTimeKind.Utc)
    {
        string retValue = null;
        var ts = DateTimeOffset.Now - date ;

        switch (kind)
        {
            case DateTimeKind.Utc:
                retValue = date.ToLocalTime().DateTime.ToShortTimeString();
                ts = DateTimeOffset.UtcNow - date;
                break;
            case DateTimeKind.Local:
                retValue = date.ToLocalTime().DateTime.ToShortTimeString();
                ts = DateTimeOffset.Now - date;
                break;
            case DateTimeKind.Unspecified:
                retValue = date.ToLocalTime().DateTime.ToShortTimeString();
                ts = DateTimeOffset.Now - date;
                break;
        }
        if (ts.Days == 1)
        {
            retValue = "어제 " + date.ToLocalTime().DateTime.ToShortTimeString();
        }
        else
        {
            if (ts.Days == 0)
            {
                if (ts.Hours == 0)
                {
                    retValue = $"{ts.Minutes} 분전";
                    if (ts.Minutes == 0)
                    {
                        retValue = "방금";
                    }
                }
                else
                {
                    retValue = $"{ts.Hours} 시간전";
                }
            }
            else
            {
               retValue = date.ToLocalTime().DateTime.ToShortTimeString() ?? "";
            }
        }


        return retValue;
    }

  
}

public class DistanceFormat
{
    static String[] sizeSuffixes =
    { "미터", "킬로미터" };

    /// <summary>
    /// Treats size as metres. Examples: 250 gives "250 미터". 1234 gives 1.234, printed as "1.2
    /// 킬로미터". 2,500,000 has magnitude 2, which is clamped to 1, giving "2500 킬로미터". A negative
    /// input keeps its sign through the "-" prefix.
    /// </summary>
    public static String ToString(Double size)
    {
        if (size == 0)
        {
            // Zero is handled first because Math.Log(0) is negative infinity.
            return String.Format("{0}{1:0.#} {2}", null, 0, sizeSuffixes[0]);
        }

        var absSize = Math.Abs(size);
        int mag = (int)Math.Log(absSize, 1000);
        int adjustedMag = (mag >= sizeSuffixes.Length)
            ? sizeSuffixes.Length - 1
            : mag;

        var adjustedSize = absSize /
                      Math.Pow(1000, adjustedMag);

        return string.Format("{0}{1:0.#} {2}",
            size < 0 ? "-" : null, adjustedSize,
            sizeSuffixes[adjustedMag]);
    }
}

public static class FileSizeFormat
{
    static String[] sizeSuffixes =
    { "B", "KB", "MB", "GB",
          "TB", "PB", "EB", "ZB", "YB" };

    /// <summary>
    /// Steps by 1000, not 1024: 1536 has magnitude 1 and prints "1.5 KB", while 999 stays "999 B".
    /// Casting to double before Math.Abs avoids the OverflowException that long.MinValue would
    /// raise.
    /// </summary>
    public static String ByteSize(long size)
    {
        if (size == 0)
        {
            return String.Format("{0}{1:0.#} {2}", null, 0, sizeSuffixes[0]);
        }

        var absSize = Math.Abs((double)size);
        int mag = (int)Math.Log(absSize, 1000);
        int adjustedMag = (mag >= sizeSuffixes.Length)
            ? sizeSuffixes.Length - 1
            : mag;

        var adjustedSize = absSize /
                      Math.Pow(1000, adjustedMag);

        return string.Format("{0}{1:0.#} {2}",
            size < 0 ? "-" : null, adjustedSize,
            sizeSuffixes[adjustedMag]);
    }
}
