using System;
using System.ComponentModel;
using CalnoRix.Security;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Represents the args Of the action created event In the action Builder
    /// </summary>
    public class ActionCreatedEventArgs : CancelEventArgs
    {
        #region // Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionCreatedEventArgs"/> class.
        /// </summary>
        public ActionCreatedEventArgs()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionCreatedEventArgs"/> class.
        /// </summary>
        /// <param name="oRecord">The o record.</param>
        /// <param name="oAction">The o action.</param>
        public ActionCreatedEventArgs(Object oRecord, paAction oAction)
        {
            // Both values are stored as given with no null checks; since this is a
            // CancelEventArgs, a handler can set Cancel to stop the action being created.
            Action = oAction;
            Record = oRecord;
        }
        #endregion
        /// <summary>
        /// Represent a reference To the record That invoked the action.
        /// </summary>
        /// <value>
        /// The record.
        /// </value>
        public object Record { get; set; }


        /// <summary>
        /// Represent a reference To the Action That will be invoked.
        /// </summary>
        /// <value>
        /// The action.
        /// </value>
        public paAction Action { get; set; }

        /// <summary>
        /// The credentials the user gave for the action, if any; handlers pass them on to the
        /// action (the password encrypted).
        /// </summary>
        public IsxCredential UserCreds { get; set; }




    }
}
