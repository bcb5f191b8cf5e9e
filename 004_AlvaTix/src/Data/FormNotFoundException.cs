/*
 * An exception type that carries only a caller-supplied message, which it passes unchanged to
 * Exception.
 */
using System;

namespace AlvaTix.Data
{
    public class FormNotFoundException : Exception
    {
        public FormNotFoundException(string message) : base(message) { }
    }
}
