using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The parameters a caller of the actions API gave, to be written into the configuration of
    /// the action that is about to run.
    /// </summary>
    public class UserInputEventArgs : EventArgs
    {
        public ActionSignature Signature { get; set; }

        public ActionConfig Config { get; set; }

        public Dictionary<string, object> Parameters { get; set; }

        /// <summary>
        /// The record the action runs on.
        /// </summary>
        public object Record { get; set; }

        /// <summary>
        /// The credentials the caller gave for the action, if any.
        /// </summary>
        public CalnoRix.Security.IsxCredential Credentials { get; set; }

        /// <summary>
        /// Writes a parameter into the action's property of the same name.
        /// </summary>
        public void CopyParam(string name, object defaultValue = null)
        {
            CopyParam(name, name, defaultValue);
        }

        /// <summary>
        /// Writes a parameter into the named action property, or the default when the caller gave
        /// none.
        /// </summary>
        public void CopyParam(string name, string propertyName, object defaultValue)
        {
            object value;
            if (Parameters == null || !Parameters.TryGetValue(name, out value))
            {
                value = defaultValue;
            }

            Config.SetProperty(propertyName, value);
        }
    }
}
