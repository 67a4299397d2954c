/*
 * Converts a DateTime to whole Unix seconds, reading Local or Unspecified values as local time.
 */
using System;

namespace WindowsWidgets.Standard.Common.Utilities.Extensions
{
    public static class DateTimeExtensions
    {
        public static long ToEpochTime(this DateTime dateTime)
        {
            return new DateTimeOffset(dateTime).ToUnixTimeSeconds();
        }
    }
}
