/*
 * Event data holding one message string, which only the constructor assigns.
 */
using System;

namespace CsEmbIkeEngineGui
{
    public class GpsEventArgs : EventArgs
    {
        public GpsEventArgs(string message)
        {
            this.Message = message;
        }
        public string Message { get; private set; }
    }
}
