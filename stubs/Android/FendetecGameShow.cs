// Stand-in for the Java class com.mivorio.diguogameshow.FendetecGameShow (the server clock).
using System;
using UnityEngine;

namespace com.mivorio.diguogameshow
{
    /// <summary>
    /// The clock that DDJni_Android reads. The stand-in has no time server: the local clock is the
    /// server time, so it is always available.
    /// </summary>
    [JavaClass("com.mivorio.diguogameshow.FendetecGameShow")]
    public static class FendetecGameShow
    {
        public static bool isTimeAvailable()
        {
            return true;
        }

        /// <summary>
        /// Unix time in seconds, with the fraction (the same clock as Utils.ConvertToUnixTimestamp).
        /// </summary>
        public static double getServerTime()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0;
        }
    }
}
