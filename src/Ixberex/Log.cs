/*
 * Static logger that forwards messages to UnityEngine.Debug. Each method compares the shared level
 * with a fixed LogLevel member and returns early when the level is below it. The order in which
 * LogLevel declares its members therefore decides which calls get through.
 */
using UnityEngine;
using System.Diagnostics;
using UnityEngine.UI;
using System;

namespace Ixberex
{
    public class Log
    {

        /// <summary>
        /// One level shared by every caller, Normal by default; Level reads and sets it.
        /// </summary>
        static LogLevel m_LogLevel = LogLevel.Normal;

        public static LogLevel Level
        {
            get
            {
                return m_LogLevel;
            }
            set
            {
                m_LogLevel = value;
            }
        }

        /// <summary>
        /// Info output needs Verbose or higher. For example, with Level set to Warning, calls to i
        /// are dropped while calls to w pass.
        /// </summary>
        public static void i(object msg)
        {
		    if(m_LogLevel < LogLevel.Verbose)
                return;
            UnityEngine.Debug.Log(msg);
        }


        /// <summary>
        /// The format overloads hand msg and args to Unity's Format methods, so msg uses
        /// placeholders such as {0}.
        /// </summary>
        public static void i(string msg, params object[] args)
        {
            if (m_LogLevel < LogLevel.Verbose)
                return;
            UnityEngine.Debug.LogFormat(msg, args);
        }


        public static void e(object msg)
        {
            if (m_LogLevel < LogLevel.Error)
                return;

            UnityEngine.Debug.LogError(msg);
        }

        /// <summary>
        /// Exceptions are checked against their own threshold, Exception, not the Error threshold
        /// the other e overloads use.
        /// </summary>
        public static void e(Exception e)
        {
            if (m_LogLevel < LogLevel.Exception)
                return;

            UnityEngine.Debug.LogException(e);
        }

        public static void e(string msg, params object[] args)
        {
            if (m_LogLevel < LogLevel.Error)
                return;

            UnityEngine.Debug.LogErrorFormat(msg, args);
        }

        public static void w(object msg)
        {
            if (m_LogLevel < LogLevel.Warning)
                return;

            UnityEngine.Debug.LogWarning(msg);
        }

        public static void w(string msg, params object[] args)
        {
            if (m_LogLevel < LogLevel.Warning)
                return;

            UnityEngine.Debug.LogWarningFormat(msg, args);
        }
    }
}
