using System;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Thrown when an action could not be executed; the console catches it and shows its message
    /// as "Could not execute".
    /// </summary>
    [Serializable]
    public class ActionFailedException : Exception
    {
        public ActionFailedException(String message)
            : base(message)
        { }
    }
}
