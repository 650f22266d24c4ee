using System;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Thrown by an action event handler when the action is not to run, such as when the user
    /// declines its prompt; the console catches it and drops the action quietly.
    /// </summary>
    [Serializable]
    public class ActionAbortedException : Exception
    {
        public ActionAbortedException()
        { }

        public ActionAbortedException(String message)
            : base(message)
        { }
    }
}
