using System;
using System.Globalization;

namespace VBECS.Shared.Extensions
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// The date as the screens show it (month/day/year).
        /// </summary>
        public static string FormatDateString(this DateTime date)
        {
            return date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
        }
    }
}
