/*
 * Event data listing machines added by a user, keyed by string.
 */
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class UserAddedComputersEventArgs : System.EventArgs
    {
        private Dictionary<string, paMachineSetupItem> _addedMachine;

        /// <summary>
        /// The dictionary is created empty here, and because the setter is private, handlers add
        /// entries to this same instance.
        /// </summary>
        public UserAddedComputersEventArgs()
        {
            AddedMachine = new Dictionary<string, paMachineSetupItem>();
        }

        public Dictionary<string, paMachineSetupItem> AddedMachine
        {
            get { return this._addedMachine; }
            private set { this._addedMachine = value; }
        }
    }
}
