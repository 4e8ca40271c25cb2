using System;

namespace renrelio.vbecs.Common
{
    /// <summary>
    /// Dates and times as the division sees them.
    /// </summary>
    public static class VBECSDateTime
    {
        /// <summary>
        /// The division's current date and time: the divisions run on this machine's clock.
        /// </summary>
        public static DateTime GetDivisionCurrentDateTime()
        {
            return DateTime.Now;
        }
    }
}
