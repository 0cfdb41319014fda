/*
 * Converts a DateTime to Unix epoch milliseconds, treating non-UTC values as local time.
 */
using System;

namespace Engine
{
    public static class DateExtension
    {
        public static long toUnixTimeStamp(this DateTime dateTime)
        {
            return new DateTimeOffset(dateTime).ToUnixTimeMilliseconds();
        }
    }
}
