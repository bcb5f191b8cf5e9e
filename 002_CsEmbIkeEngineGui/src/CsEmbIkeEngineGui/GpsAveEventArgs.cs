/*
 * Event data carrying one string message, fixed at construction because the setter is private.
 */
using System;

namespace CsEmbIkeEngineGui
{
    public class GpsAveEventArgs : EventArgs
    {
        public GpsAveEventArgs(string message)
        {
            this.Message = message;
        }
        public string Message { get; private set; }
    }
}
