/*
 * Builds day, week and month boundaries, formats dates as strings, parses date strings and checks
 * Unix timestamps for how recent they are. Ranges are closed at both ends: a start is set to
 * midnight and an end to 23:59:59.999 of its last day, so callers can compare with <= on both
 * sides. The week helpers add a day offset from one of four DayOfWeek lookup tables to a reference
 * date and then set the time of day. The range parsers fall back to today's bounds through
 * GetFixDate when the input does not split into exactly two parts. "Now" is read from the UTC
 * clock, but the rebuilt boundary values have Unspecified kind.
 */
using System;

namespace Engine
{
    public class DateUtil
    {
        /// <summary>
        /// Day, abbreviated month name and 24-hour time; used only by GetDateRange.
        /// </summary>
        private static string LongDateTimeFormat = "dd MMM yyyy HH:mm:ss";
        public static string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
        public static string DateFormat = "yyyy-MM-dd";
        public static string DateMonthlyFormat = "MMM yyyy";
        /// <summary>
        /// A 12-hour clock with an AM/PM designator, unlike the 24-hour formats above.
        /// </summary>
        public static string DateTimeUIFormat = "dd/MM/yyyy hh:mm tt";

        /// <summary>
        /// Sets a calendar day to its first or last millisecond; a month or day out of range makes
        /// the DateTime constructor throw.
        /// </summary>
        public static DateTime GetFixDate(int day, int month, int year, bool isStart)
        {
            if (isStart)
                return new DateTime(year, month, day, 0, 0, 0, 0);
            else
                return new DateTime(year, month, day, 23, 59, 59, 999);
        }

        /// <summary>
        /// Keeps only the date part of date and drops its Kind, which becomes Unspecified.
        /// </summary>
        public static DateTime GetFixDate(DateTime date, bool isStart)
        {
            if (isStart)
                return new DateTime(date.Year, date.Month, date.Day, 0, 0, 0, 0);
            else
                return new DateTime(date.Year, date.Month, date.Day, 23, 59, 59, 999);
        }

        public static DateTime GetTodayDate(bool isStart)
        {

            // Today comes from the UTC clock, so near midnight it can differ from the local
            // calendar day.
            if (isStart)
                return new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, 0, 0, 0, 0);
            else
                return new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, 23, 59, 59, 999);
        }

        public static DateTime GetMonthlyDate(int month, int year, bool isStart)
        {
            if (isStart)
                return new DateTime(year, month, 1, 0, 0, 0, 0);
            else
            {
                // The end bound steps to the first of the next month and back one day, which
                // covers every month length and leap years: month 2 of a leap year lands on the
                // 29th, and month 12 rolls into January of the next year before stepping back to
                // the 31st.
                DateTime lastDay = new DateTime(year, month, 1);
                lastDay = lastDay.AddMonths(1);
                lastDay = lastDay.AddDays(-1);
                return new DateTime(lastDay.Year, lastDay.Month, lastDay.Day, 23, 59, 59, 999);
            }
        }

        /// <summary>
        /// Monday-to-Friday bounds of the current UTC week. On a Sunday the start goes back 6 days
        /// to Monday and the end goes back 2 days to Friday, so both bounds lie in the past.
        /// </summary>
        public static DateTime GetWeeklyDate(bool isStart)
        {
            if (isStart)
            {
                DateTime startDate = DateTime.UtcNow.AddDays(GetDistanceFirstDay(DateTime.UtcNow.DayOfWeek));
                return new DateTime(startDate.Year, startDate.Month, startDate.Day, 0, 0, 0, 0);
            }
            else
            {
                DateTime endDate = DateTime.UtcNow.AddDays(GetDistanceLastDay(DateTime.UtcNow.DayOfWeek));
                return new DateTime(endDate.Year, endDate.Month, endDate.Day, 23, 59, 59, 999);
            }
        }

        /// <summary>
        /// Runs from the Sunday that opens the current UTC week to the end of today. On a Tuesday
        /// the offset is -2, so the range spans three days.
        /// </summary>
        public static DateTime GetCurrentWeekly(bool isStart)
        {
            if (isStart)
            {
                DateTime startDate = DateTime.UtcNow.AddDays(GetDistanceFirstDay2(DateTime.UtcNow.DayOfWeek));
                return new DateTime(startDate.Year, startDate.Month, startDate.Day, 0, 0, 0, 0);
            }
            else
            {
                DateTime endDate = DateTime.UtcNow;
                return new DateTime(endDate.Year, endDate.Month, endDate.Day, 23, 59, 59, 999);
            }
        }

        /// <summary>
        /// The start is the first of the given month, and the end reuses today's UTC day number
        /// inside that month.
        /// </summary>
        public static DateTime GetCurrentMonth(int month, int year, bool isStart)
        {
            if (isStart)
                return new DateTime(year, month, 1, 0, 0, 0, 0);
            else
            {
                DateTime lastDay = new DateTime(year, month, DateTime.UtcNow.Day);
                return new DateTime(lastDay.Year, lastDay.Month, lastDay.Day, 23, 59, 59, 999);
            }
        }

        /// <summary>
        /// The Sunday to Saturday week that holds lastWeek.
        /// </summary>
        public static DateTime GetLastWeek(DateTime lastWeek, bool isStart)
        {
            // Offsets come from the Sunday-start tables: a Wednesday moves back 3 days for the
            // start and forward 3 days for the end.
            if (isStart)
            {
                DateTime startDate = lastWeek.AddDays(GetDistanceFirstDay2(lastWeek.DayOfWeek));
                return new DateTime(startDate.Year, startDate.Month, startDate.Day, 0, 0, 0, 0);
            }
            else
            {
                DateTime endDate = lastWeek.AddDays(GetDistanceLastDay2(lastWeek.DayOfWeek));
                return new DateTime(endDate.Year, endDate.Month, endDate.Day, 23, 59, 59, 999);
            }
        }

        /// <summary>
        /// Same computation as GetMonthlyDate for whatever month and year are passed in.
        /// </summary>
        public static DateTime GetLastMonth(int month, int year, bool isStart)
        {
            if (isStart)
                return new DateTime(year, month, 1, 0, 0, 0, 0);
            else
            {
                DateTime lastDay = new DateTime(year, month, 1);
                lastDay = lastDay.AddMonths(1);
                lastDay = lastDay.AddDays(-1);
                return new DateTime(lastDay.Year, lastDay.Month, lastDay.Day, 23, 59, 59, 999);
            }
        }

        /// <summary>
        /// Days to add to reach the Monday on or before the given day. Sunday counts as the last
        /// day of a Monday-start week, hence -6.
        /// </summary>
        public static int GetDistanceFirstDay(DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Sunday:
                    return -6;
                case DayOfWeek.Saturday:
                    return -5;
                case DayOfWeek.Friday:
                    return -4;
                case DayOfWeek.Thursday:
                    return -3;
                case DayOfWeek.Wednesday:
                    return -2;
                case DayOfWeek.Tuesday:
                    return -1;
                case DayOfWeek.Monday:
                    return 0;
                default:
                    // Reached only for values outside the seven named days.
                    return -7;
            }
        }

        /// <summary>
        /// Days to add to reach the Friday of a Monday-start week: forward from Monday to Thursday,
        /// and backward from Saturday and Sunday.
        /// </summary>
        public static int GetDistanceLastDay(DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Sunday:
                    return -2;
                case DayOfWeek.Saturday:
                    return -1;
                case DayOfWeek.Friday:
                    return 0;
                case DayOfWeek.Thursday:
                    return 1;
                case DayOfWeek.Wednesday:
                    return 2;
                case DayOfWeek.Tuesday:
                    return 3;
                case DayOfWeek.Monday:
                    return 4;
                default:
                    return 5;
            }
        }

        /// <summary>
        /// Days back to the Sunday on or before the given day, for weeks that start on Sunday.
        /// </summary>
        public static int GetDistanceFirstDay2(DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Sunday:
                    return 0;
                case DayOfWeek.Saturday:
                    return -6;
                case DayOfWeek.Friday:
                    return -5;
                case DayOfWeek.Thursday:
                    return -4;
                case DayOfWeek.Wednesday:
                    return -3;
                case DayOfWeek.Tuesday:
                    return -2;
                case DayOfWeek.Monday:
                    return -1;
                default:
                    return -7;
            }
        }

        /// <summary>
        /// Days forward to the Saturday on or after the given day, which closes a
        /// Sunday-to-Saturday week.
        /// </summary>
        public static int GetDistanceLastDay2(DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Sunday:
                    return 6;
                case DayOfWeek.Saturday:
                    return 0;
                case DayOfWeek.Friday:
                    return 1;
                case DayOfWeek.Thursday:
                    return 2;
                case DayOfWeek.Wednesday:
                    return 3;
                case DayOfWeek.Tuesday:
                    return 4;
                case DayOfWeek.Monday:
                    return 5;
                default:
                    return 6;
            }
        }

        public static string GetDateRange(DateTime datetime1, DateTime datetime2, char separator)
        {
            // The separator is written between single spaces, so '-' gives the start, a spaced
            // dash, then the end, with both ends in LongDateTimeFormat.
            return string.Format("{0} {1} {2}", datetime1.ToString(LongDateTimeFormat), separator, datetime2.ToString(LongDateTimeFormat));
        }

        public static string ToShortDate(DateTime? datetime)
        {
            string result = "";

            if (datetime != null)
            {
                // Year 1 marks default(DateTime), which formats as an empty string just like null.
                if (datetime.Value.Year == 1)
                    result = "";
                else
                    result = datetime.Value.ToString("dd MMM yyyy");
            }

            return result;
        }

        public static string ToLongDate(DateTime dateTime)
        {
            // Year 1 means an unset value and yields an empty string; the output is month first
            // and has no time part.
            if (dateTime.Year == 1)
                return "";
            return dateTime.ToString("MM/dd/yyyy");
        }

        public static string ToLongDateTime(DateTime dateTime)
        {
            if (dateTime.Year == 1)
                return "";
            return dateTime.ToString("MM/dd/yyyy HH:mm:ss");
        }

        public static string ToDateTime(DateTime dateTime, bool withSecond)
        {
            if (dateTime.Year == 1)
                return "";
            // withSecond chooses between the DateTimeFormat pattern and the same pattern without
            // seconds.
            if (withSecond)
                return dateTime.ToString("yyyy-MM-dd HH:mm:ss");
            else
                return dateTime.ToString("yyyy-MM-dd HH:mm");
        }

        public static DateTime ConvertDate(string date)
        {
            // Expects month/day/year: part 2 is the year, part 0 the month and part 1 the day;
            // fewer than three parts throws IndexOutOfRangeException.
            string[] dates = date.Split('/');
            return new DateTime(NumberUtil.ConvertInteger(dates[2]), NumberUtil.ConvertInteger(dates[0]), NumberUtil.ConvertInteger(dates[1]));
        }
        public static DateTime ConvertDate(string date, char separator)
        {
            // Expects year, month and day in that order around the given separator, such as '-'
            // for text in DateFormat.
            string[] dates = date.Split(separator);
            return new DateTime(NumberUtil.ConvertInteger(dates[0]), NumberUtil.ConvertInteger(dates[1]), NumberUtil.ConvertInteger(dates[2]));
        }

        public static DateTime ConvertDateTime(string date)
        {
            // Parsing follows Convert.ToDateTime, which uses the current culture and throws
            // FormatException on text it cannot read.
            return Convert.ToDateTime(date);
        }

        public static DateTime ConvertDateTime(long date)
        {
            // Reverses DateTime.ToBinary, restoring both the ticks and the Kind from the packed
            // value.
            return DateTime.FromBinary(date);
        }

        public static void ConvertDateTimeRange(string dateRange, char separator, bool addSecond, out DateTime startDate, out DateTime endDate)
        {
            string[] dates = dateRange.Split(separator);
            if (dates.Length == 2)
            {
                // Each part must be a date and time without seconds: ':00' makes the start the
                // first second of its minute and ':59.999' makes the end the last millisecond, so
                // 10:30 gives 10:30:00 and 10:30:59.999.
                startDate = ConvertDateTime(dates[0] + ":00");
                endDate = ConvertDateTime(dates[1] + ":59.999");
            }
            else
            {
                // Any split other than two parts, such as text with no separator or with two of
                // them, falls back to today's bounds.
                endDate = GetFixDate(DateTime.UtcNow, false);
                startDate = GetFixDate(DateTime.UtcNow, true);
            }
        }

        public static void ConvertDateTimeRangeWithoutMinute(string dateRange, char separator, bool addMinuteSecond, out DateTime startDate, out DateTime endDate)
        {
            string[] dates = dateRange.Split(separator);
            if (dates.Length == 2)
            {
                // Parts here are dates only: the start gets midnight and the end 23:59:59.999, the
                // same bounds GetFixDate produces.
                startDate = ConvertDateTime(dates[0] + " 00:00:00");
                endDate = ConvertDateTime(dates[1] + " 23:59:59.999");
            }
            else
            {
                endDate = GetFixDate(DateTime.UtcNow, false);
                startDate = GetFixDate(DateTime.UtcNow, true);
            }
        }

        public static Int64 GetTimeSpan()
        {
            // Seconds since the Unix epoch, the unit CheckTimeSpan expects.
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>
        /// validTime is in minutes: with the default of 25, a timestamp from 10 minutes ago passes
        /// and one from 30 minutes ago fails.
        /// </summary>
        public static bool CheckTimeSpan(Int64 timespan, int validTime = 25)
        {
            try
            {
                // The epoch is read as UTC because the result is subtracted from UtcNow; a value
                // too large for DateTime makes AddSeconds throw, and the catch turns that into
                // false.
                DateTime dtDateTime = new DateTime(1970, 1, 1).AddSeconds(timespan);
                TimeSpan res = DateTime.UtcNow.Subtract(dtDateTime);

                return res.TotalMinutes < validTime;
            }
            catch (Exception)
            {
                return false;
            }

        }

        public static bool CheckTimeSpanMiliSecond(Int64 timespan, int validTime = 25)
        {
            try
            {
                // Same check as CheckTimeSpan, but timespan is read as milliseconds, the unit
                // toUnixTimeStamp returns.
                DateTime dtDateTime = new DateTime(1970, 1, 1).AddMilliseconds(timespan);
                TimeSpan res = DateTime.UtcNow.Subtract(dtDateTime);

                return res.TotalMinutes < validTime;
            }
            catch (Exception)
            {
                return false;
            }

        }

        public static Int64 SetNewTimeSpan(DateTime setTime)
        {
            // Ticks in thousands, rounded half away from zero; e.g. 1,999 ticks gives 2.
            return Convert.ToInt64(Math.Round(Convert.ToDecimal(setTime.Ticks) / 1000, MidpointRounding.AwayFromZero));
        }

    }
}
