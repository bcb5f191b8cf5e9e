/*
 * Exposes the static Logger through the ILogger interface so that callers can depend on ILogger.
 * Each member forwards straight to the matching Logger call with the same arguments and returns
 * its result.
 */
using AlvaTix;
using System;

namespace AlvaTix
{
    public class FileBasedLogger : ILogger
    {
        public bool Initialize()
        {
            return Logger.Initialize();
        }

        public bool Initialize(Logger.Flags flags)
        {
            return Logger.Initialize(flags);
        }

        public void Log(string message)
        {
            Logger.Log(message);
        }

        public void Log(string message, Exception exception)
        {
            Logger.Log(message, exception);
        }

        public void CurrentDomain_UnhandledException(object sender, System.UnhandledExceptionEventArgs e)
        {
            Logger.CurrentDomain_UnhandledException(sender, e);
        }
    }
}
