/*
 * Pins down DateUtil's period bounds, week helpers, text formats, parsing and Unix timestamp
 * checks. Each bound method takes a flag: true gives the start of the period at midnight, and
 * false gives the end at 23:59:59.999. Expectations that depend on the current day are built from
 * Today, so they follow the UTC date.
 */
using System;
using Engine;
using Xunit;

namespace Engine.Tests
{
    public class DateTests
    {
        /// <summary>
        /// Read once from UTC when the class is first used; every expectation about "today" is
        /// built from this value.
        /// </summary>
        private static readonly DateTime Today = DateTime.UtcNow.Date;
        /// <summary>
        /// 23:59:59.999 is the time of day that every end-of-period result carries.
        /// </summary>
        private static readonly TimeSpan LastMs = new(0, 23, 59, 59, 999);

        [Fact]
        public void DayWeekAndMonthBounds()
        {
            // The arguments are day, month and year, so (1, 12, 2026) means 1 December. The
            // DateTime overload drops the time of day, here 10:20:30.
            Assert.Equal(new DateTime(2026, 12, 1), DateUtil.GetFixDate(1, 12, 2026, true));
            Assert.Equal(new DateTime(2026, 12, 1) + LastMs, DateUtil.GetFixDate(1, 12, 2026, false));
            Assert.Equal(new DateTime(2026, 12, 1), DateUtil.GetFixDate(new DateTime(2026, 12, 1, 10, 20, 30), true));
            Assert.Equal(new DateTime(2026, 12, 1) + LastMs, DateUtil.GetFixDate(new DateTime(2026, 12, 1, 10, 20, 30), false));

            Assert.Equal(Today, DateUtil.GetTodayDate(true));
            Assert.Equal(Today + LastMs, DateUtil.GetTodayDate(false));

            // February 2024 ends on the 29th, so the month end follows leap years.
            Assert.Equal(new DateTime(2024, 2, 1), DateUtil.GetMonthlyDate(2, 2024, true));
            Assert.Equal(new DateTime(2024, 2, 29) + LastMs, DateUtil.GetMonthlyDate(2, 2024, false));
            // Given 11 and 2026, GetLastMonth spans November itself, from the 1st to the 30th, not
            // October.
            Assert.Equal(new DateTime(2026, 11, 1), DateUtil.GetLastMonth(11, 2026, true));
            Assert.Equal(new DateTime(2026, 11, 30) + LastMs, DateUtil.GetLastMonth(11, 2026, false));
            Assert.Equal(new DateTime(2026, 1, 1), DateUtil.GetCurrentMonth(1, 2026, true));
            // The end keeps the given month and year but takes today's day number, so on the 31st
            // of any month this expects 31 January 2026.
            Assert.Equal(new DateTime(2026, 1, Today.Day) + LastMs, DateUtil.GetCurrentMonth(1, 2026, false));
        }

        [Fact]
        public void WeeksAroundToday()
        {
            // The start is the Monday on or before today.
            DateTime monday = DateUtil.GetWeeklyDate(true);
            Assert.Equal(DayOfWeek.Monday, monday.DayOfWeek);
            Assert.InRange((Today - monday).Days, 0, 6);
            // The end is the Friday four days after that Monday, so this week runs Monday to
            // Friday.
            Assert.Equal(monday.AddDays(4) + LastMs, DateUtil.GetWeeklyDate(false));

            // GetCurrentWeekly starts on the Sunday on or before today and ends at the last
            // millisecond of today itself.
            DateTime sunday = DateUtil.GetCurrentWeekly(true);
            Assert.Equal(DayOfWeek.Sunday, sunday.DayOfWeek);
            Assert.InRange((Today - sunday).Days, 0, 6);
            Assert.Equal(Today + LastMs, DateUtil.GetCurrentWeekly(false));
        }

        [Fact]
        public void GetLastWeek_TakesTheWeekOfTheGivenDate()
        {
            // 1 December 2026 is a Tuesday. Its own week, Sunday 29 November to Saturday 5
            // December, is expected, not the week before it.
            DateTime tuesday = new(2026, 12, 1);

            Assert.Equal(new DateTime(2026, 11, 29), DateUtil.GetLastWeek(tuesday, true));
            Assert.Equal(new DateTime(2026, 12, 5) + LastMs, DateUtil.GetLastWeek(tuesday, false));
        }

        [Fact]
        public void FormatsAndParsing()
        {
            DateTime d = new(2026, 12, 1, 10, 20, 30);

            // The separator goes between the two texts with one space on each side. Each date is
            // written as day, abbreviated month, year and time.
            Assert.Equal("01 Dec 2026 10:20:30 ~ 05 Dec 2026 10:20:30", DateUtil.GetDateRange(d, d.AddDays(4), '~'));
            Assert.Equal("01 Dec 2026", DateUtil.ToShortDate(d));
            // Both null and default(DateTime) give an empty string instead of a formatted year-one
            // date.
            Assert.Equal("", DateUtil.ToShortDate(null));
            Assert.Equal("", DateUtil.ToShortDate(default(DateTime)));
            // The long forms put the month first, so 12/01/2026 is 1 December.
            Assert.Equal("12/01/2026", DateUtil.ToLongDate(d));
            Assert.Equal("12/01/2026 10:20:30", DateUtil.ToLongDateTime(d));
            Assert.Equal("2026-12-01 10:20:30", DateUtil.ToDateTime(d, true));
            Assert.Equal("2026-12-01 10:20", DateUtil.ToDateTime(d, false));
            Assert.Equal("", DateUtil.ToDateTime(default, true));

            // By default ConvertDate reads month/day/year. With '-' as the separator it reads
            // year-month-day, as the next call shows.
            Assert.Equal(d.Date, DateUtil.ConvertDate("12/01/2026"));
            Assert.Equal(d.Date, DateUtil.ConvertDate("2026-12-01", '-'));
            Assert.Equal(d, DateUtil.ConvertDateTime("2026-12-01 10:20:30"));
            // The long overload takes DateTime.ToBinary output, and the round trip gives back the
            // same date and time.
            Assert.Equal(d, DateUtil.ConvertDateTime(d.ToBinary()));
        }

        [Fact]
        public void ConvertDateTimeRange_ExtendsToTheMinutes_AndFallsBackToToday()
        {
            // With only minutes given, the start gets zero seconds and the end is pushed to 59.999
            // seconds, so the whole last minute is covered.
            DateUtil.ConvertDateTimeRange("2026-12-01 10:20~2026-12-05 18:30", '~', false, out DateTime start, out DateTime end);
            Assert.Equal(new DateTime(2026, 12, 1, 10, 20, 0), start);
            Assert.Equal(new DateTime(2026, 12, 5, 18, 30, 59, 999), end);

            // Text with no separator is not a range, so both outputs fall back to the whole of
            // today.
            DateUtil.ConvertDateTimeRange("2026-12-01 10:20", '~', false, out start, out end);
            Assert.Equal((Today, Today + LastMs), (start, end));

            // Spaces around the separator are tolerated here; the next test covers the same range
            // written with none.
            DateUtil.ConvertDateTimeRangeWithoutMinute("2026-12-01 ~ 2026-12-05", '~', false, out start, out end);
            Assert.Equal((new DateTime(2026, 12, 1), new DateTime(2026, 12, 5) + LastMs), (start, end));

            DateUtil.ConvertDateTimeRangeWithoutMinute("2026-12-01", '~', false, out start, out end);
            Assert.Equal((Today, Today + LastMs), (start, end));
        }

        [Fact]
        public void ConvertDateTimeRangeWithoutMinute_ParsesPartsWithNoSpaces()
        {
            DateUtil.ConvertDateTimeRangeWithoutMinute("2026-12-01~2026-12-05", '~', false, out DateTime start, out DateTime end);

            Assert.Equal((new DateTime(2026, 12, 1), new DateTime(2026, 12, 5) + LastMs), (start, end));
        }

        [Fact]
        public void Timestamps()
        {
            // GetTimeSpan is in Unix seconds. Because it is read before the comparison value, it
            // may trail that value by up to 5 seconds but may never lead it.
            long now = DateUtil.GetTimeSpan();
            Assert.InRange(now - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), -5, 0);

            // With the default window, a stamp 26 minutes old is rejected. With 5 passed as the
            // window, a 10-minute-old stamp is rejected. long.MaxValue is rejected too.
            Assert.True(DateUtil.CheckTimeSpan(now));
            Assert.False(DateUtil.CheckTimeSpan(now - 26 * 60));
            Assert.False(DateUtil.CheckTimeSpan(now - 10 * 60, 5));
            Assert.False(DateUtil.CheckTimeSpan(long.MaxValue));

            // The millisecond variant must give the same outcomes for the same stamps multiplied
            // by 1000.
            Assert.True(DateUtil.CheckTimeSpanMiliSecond(now * 1000));
            Assert.False(DateUtil.CheckTimeSpanMiliSecond((now - 26 * 60) * 1000));
            Assert.False(DateUtil.CheckTimeSpanMiliSecond(long.MaxValue));

            // toUnixTimeStamp counts milliseconds: one second after the epoch gives 1000.
            Assert.Equal(1_000L, new DateTime(1970, 1, 1, 0, 0, 1, DateTimeKind.Utc).toUnixTimeStamp());
        }

        [Fact]
        public void SetNewTimeSpan_RoundsHalfAwayFromZero()
        {
            // The pair brackets the rounding point: 1999 ticks must come out as 2, while 1499
            // ticks stays at 1.
            Assert.Equal(2L, DateUtil.SetNewTimeSpan(new DateTime(1999)));
            Assert.Equal(1L, DateUtil.SetNewTimeSpan(new DateTime(1499)));
        }
    }
}
