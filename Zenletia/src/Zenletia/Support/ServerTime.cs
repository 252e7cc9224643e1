using System;

namespace Zenletia.Support
{
    /// <summary>
    /// Times sent by the server are Java timestamps: milliseconds since 1970-01-01 UTC, so they
    /// compare with the clock in any time zone.
    /// </summary>
    public static class ServerTime
    {
        /// <summary>
        /// The time left until endTime; negative once it has passed.
        /// </summary>
        public static TimeSpan GetLeftTimeToEndTime(long endTime)
        {
            return TimeSpan.FromMilliseconds(endTime - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
        }
    }
}
