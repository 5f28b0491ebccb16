/*
 * Converts between seconds counted from 1970-01-01 and DateTime values, and formats second counts
 * or TimeSpans as clock-style or unit-suffixed strings. Day helpers work in two ways: some
 * subtract raw second offsets as TimeSpans to count elapsed 24-hour periods, while others map
 * seconds to calendar dates through ConvertUTCSecondToDateTime. Day0 chains
 * ConvertUTCSecondToDateTime and ConvertDateTimeToUTC to round a second count down to midnight.
 * All members are static, so calls need no setup or ordering.
 */
using System;

namespace BranoLio
{
    public class TimeUtils
    {
        /// <summary>
        /// 60 * 60 * 24 = 86400 seconds.
        /// </summary>
        public const long DayInSeconds = 60 * 60 * 24;

        //时间类型
        public const int SeceondType = 99;
        public const int MinuteType = 12;
        public const int HourType = 44;
        public const int DayType = 22;

        public static long GetCurrentUTSeconds()
        {
            // The cast truncates any fractional second.
            return (long)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
        }

        public static long GetCurrentLocalSeconds()
        {
            // Reads the local wall clock, so the result is offset from GetCurrentUTSeconds by the
            // local UTC offset.
            return (long)DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
        }

        public static string GetTimeFormat(double _time)
        {
            // Negative inputs are clamped so the result is "00:00:00".
            if(_time < 0)
            {
                _time = 0;
            }
            TimeSpan ts = TimeSpan.FromSeconds(_time);
            // Days are folded into the hour field instead of wrapping, so 90000 s (1 day 1 hour)
            // gives "25:00:00".
            return String.Format("{0:D2}:{1:D2}:{2:D2}", ts.Days * 24 + ts.Hours, ts.Minutes, ts.Seconds);
        }

        /// <summary>
        /// 拼接字符串
        /// 时: 分: 秒
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static string GetTimeFormat(TimeSpan t)
        {
            string formatStr = "";
            // Spans under one hour drop the hour field, so 125 s gives "02:05".
            if (t.Days > 0 || t.Hours > 0)
            {
                formatStr = String.Format("{0:D2}:{1:D2}:{2:D2}", t.Days * 24 + t.Hours, t.Minutes, t.Seconds); 
            }
            else
            {
                formatStr = String.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
            }

            return formatStr;
        }

        public static string GetRemainTimeString(double _time)
        {
            TimeSpan ts = TimeSpan.FromSeconds(_time);
            string formatStr = "";
            // Applies the same rule as the TimeSpan overload of GetTimeFormat after converting the
            // seconds.
            if (ts.Days > 0 || ts.Hours > 0)
            {
                formatStr = String.Format("{0:D2}:{1:D2}:{2:D2}", ts.Days * 24 + ts.Hours, ts.Minutes, ts.Seconds);
            }
            else
            {
                formatStr = String.Format("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);
            }
            return formatStr;
        }

        public static string GetRemainTimeDHMString(double _time)
        {
            TimeSpan ts = TimeSpan.FromSeconds(_time);
            string formatStr = "";
            // Shows only the two largest units, starting at the first nonzero one. For example,
            // 3725 s gives "1h 2m", and the 5 seconds are dropped.
            if (ts.Days > 0)
            {
                formatStr = String.Format("{0:D}d {1:D}h", ts.Days, ts.Hours);
            }
            else if (ts.Hours > 0)
            {
                formatStr = String.Format("{0:D}h {1:D}m", ts.Hours, ts.Minutes);
            }
            else if (ts.Minutes > 0)
            {
                formatStr = String.Format("{0:D}m {1:D}s", ts.Minutes, ts.Seconds);
            }
            else
            {
                formatStr = String.Format("{0:D}s", ts.Seconds);
            }
            return formatStr;
        }

        public static string getTime(double _time)
        {
            TimeSpan ts = TimeSpan.FromSeconds(_time);
            // Hours and days are discarded, so 3725 s gives "02:05".
            return String.Format("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);
        }

        public static bool isSameDay(double day1, double day2)
        {
            TimeSpan ts = TimeSpan.FromSeconds(day1);
            TimeSpan ts1 = TimeSpan.FromSeconds(day2);
            // Days counts whole 24-hour periods, truncated toward zero. Two values 23 hours apart
            // count as the same day even if midnight lies between them.
            TimeSpan result = ts1 - ts;
            if(result.Days == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 两个日期相差的天数，day2 - day1
        /// </summary>
        /// <param name="day1"></param>
        /// <param name="day2"></param>
        /// <returns></returns>
        public static int DiffDay(double day1, double day2)
        {
            TimeSpan ts = TimeSpan.FromSeconds(day1);
            TimeSpan ts1 = TimeSpan.FromSeconds(day2);
            TimeSpan result = ts1 - ts;
            // Truncated whole 24-hour periods, so offsets 1.9 days apart give 1.
            return result.Days;
        }

        /// <summary>
        /// UTC时间所属日期是否相同
        /// </summary>
        /// <param name="day1"></param>
        /// <param name="day2"></param>
        /// <returns></returns>
        public static bool isSameNaturalDay(long day1, long day2)
        {
            DateTime datetime1 = ConvertUTCSecondToDateTime(day1);
            DateTime datetime2 = ConvertUTCSecondToDateTime(day2);

            // Date strips the time of day, so 86399 and 86400 fall on different dates even though
            // they are one second apart.
            return datetime1.Date.Equals(datetime2.Date);
        }

        /// <summary>
        /// 相差的自然日， day1 - day2
        /// </summary>
        /// <param name="day1"></param>
        /// <param name="day2"></param>
        public static int DiffNaturalDay(long day1, long day2)
        {
            DateTime datetime1 = ConvertUTCSecondToDateTime(day1);
            DateTime datetime2 = ConvertUTCSecondToDateTime(day2);

            // Counts calendar boundaries, not elapsed time, so day1 = 86400 and day2 = 86399 give
            // 1.
            return (datetime1.Date - datetime2.Date).Days;
        }

        public static long Day0(long utcSeconds)
        {
            DateTime datetime1 = ConvertUTCSecondToDateTime(utcSeconds);
            // Rebuilding the DateTime from year, month and day drops the time, so 90000 maps to
            // 86400.
            return ConvertDateTimeToUTC(new DateTime(datetime1.Year, datetime1.Month, datetime1.Day));
        }

        public static long ConvertDateTimeToUTC(DateTime time)
        {
            return (long)time.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
        }

        public static bool isNewDay(DateTime day)
        {
            DateTime now = DateTime.Now;
            // When the dates differ, the later date decides. On the same date, hour, minute and
            // second are compared in turn. The method returns true only when now is strictly
            // later, and milliseconds are ignored.
            if (now.Date != day.Date)
            {
                return now.Date > day.Date;
            }
            int hour = now.Hour - day.Hour;
            if(hour == 0)
            {
                int min = now.Minute - day.Minute;
                if(min == 0)
                {
                    return now.Second - day.Second > 0;
                }
                return min > 0;
            }
            return hour > 0;
        }

        public static DateTime ConvertUTCSecondToDateTime(long utcSeconds)
        {
            // The result has DateTimeKind.Unspecified.
            return new DateTime(1970, 1, 1).AddSeconds(utcSeconds);
        }


        public static long GetCurrentUTCMilliSeconds()
        {
            DateTime nowTime = TimeZone.CurrentTimeZone.ToLocalTime(DateTime.Now);
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            TimeSpan span = nowTime - startTime;
            // The cast truncates fractional milliseconds.
            return (long)span.TotalMilliseconds;
        }

        public static string Parse2FloatSecond(TimeSpan _timeSpan)
        {
            // Uses only the seconds component (0–59) plus milliseconds as a fraction, so minutes
            // are lost. A 1250 ms span gives 1 + 0.25, which is shown as 1.25".
            string content = Convert.ToDecimal(_timeSpan.Seconds + _timeSpan.Milliseconds / 1000f).ToString("0.00");

            return string.Format("{0}\"", content);
        }

        public static long GetTimeStamp(bool inSeconds = false)
        {
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            long ret;
            // Convert.ToInt64 rounds to the nearest value, unlike the truncating casts in the
            // other epoch helpers.
            if (inSeconds)
                ret = Convert.ToInt64(ts.TotalSeconds);
            else
                ret = Convert.ToInt64(ts.TotalMilliseconds);
            return ret;
        }

        public static DateTime GetUtcNowDateTime()
        {
            DateTime d = System.DateTime.UtcNow;
            // Keeps only the UTC calendar date at midnight.
            return new System.DateTime(d.Year, d.Month, d.Day);
        }

        //获取 d1 到下月第一天00:00的时长
        public static long getNowToMonthEndTimeLimit(DateTime d1)
        {
            // Year and month come from the local clock, not from d1. d2 is the last day of the
            // current month at midnight, and AddDays(1) turns it into the first day of the next
            // month; in April, for example, that is May 1 00:00.
            int dayNumOfThisMonth = DateTime.DaysInMonth(System.DateTime.Now.Year, System.DateTime.Now.Month);

            DateTime d2 =  new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, dayNumOfThisMonth);
            TimeSpan ts = d2.AddDays(1) - d1;
            return (long)ts.TotalSeconds;
        }

    }
}
