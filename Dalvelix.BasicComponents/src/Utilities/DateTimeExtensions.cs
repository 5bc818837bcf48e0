using System;

namespace Dalvelix.BasicComponents.Utilities
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// The year fraction from date to otherDate: actual days / 365.
        /// </summary>
        public static double GetRawDistanceTo(this DateTime date, DateTime otherDate)
        {
            return (otherDate - date).TotalDays / 365.0;
        }
    }
}
