/*
 * Wraps one log4net logger in static Info, Warn and Error methods, with and without an exception
 * argument. The logger is fetched by name once when the class loads. Each method checks that its
 * level is enabled before passing the message and any exception to log4net.
 */
using System;
using log4net;

namespace NorlaLin.PublicTools
{
    public class Logger
    {
        /// <summary>
        /// Shared by every caller; its level and output come from whatever log4net configuration
        /// has been loaded.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("NorlaLin Logger");

        public static void Info(object message)
        {
            if (log.IsInfoEnabled)
            {
                log.Info(message);
            }
        }

        public static void Info(object message, Exception exception)
        {
            if (log.IsInfoEnabled)
            {
                log.Info(message, exception);
            }
        }

        public static void Warn(object message)
        {
            if (log.IsWarnEnabled)
            {
                log.Warn(message);
            }
        }

        public static void Warn(object message, Exception exception)
        {
            if (log.IsWarnEnabled)
            {
                log.Warn(message, exception);
            }
        }

        public static void Error(object message)
        {
            if (log.IsErrorEnabled)
            {
                log.Error(message);
            }
        }

        public static void Error(object message, Exception exception)
        {
            if (log.IsErrorEnabled)
            {
                log.Error(message, exception);
            }
        }
    }
}
