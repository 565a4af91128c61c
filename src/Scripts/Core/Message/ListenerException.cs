/*
 * An exception type that only passes its message on to Exception.
 */
using System;

namespace Scripts.Core.Message
{
    public class ListenerException : Exception
    {
        public ListenerException(string msg) : base(msg)
        {
        }
    }
}
