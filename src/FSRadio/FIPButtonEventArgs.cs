/*
 * Event data carrying a button and, when the second constructor is used, an exception that came
 * with it.
 */
using System;

namespace FSRadio
{
    public class FIPButtonEventArgs : EventArgs
    {
        public FIPButton Button { get; private set; }
        public Exception Exception { get; private set; }
        public FIPButtonEventArgs(FIPButton button) => Button = button;
        public FIPButtonEventArgs(FIPButton button, Exception exception)
        {
            Button = button;
            Exception = exception;
        }
    }
}
