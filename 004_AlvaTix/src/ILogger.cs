/*
 * Logging contract: setup with optional flags, messages with or without an exception, and an
 * unhandled-exception handler.
 */
using System;

namespace AlvaTix
{
    public interface ILogger
    {
        bool Initialize();
        bool Initialize(Logger.Flags flags);
        void Log(string message);
        void Log(string message, Exception exception);
        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e);
    }
}
