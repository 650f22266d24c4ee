/*
 * Event data carrying a paMachineRecord; the constructor stores it through the Machine setter, and
 * the property stays settable afterwards.
 */
namespace CalnoRix.ZalriVio.Client
{
    using System;
    using CalnoRix.ZalriVio.Client.Records;

    public class RemoveMachineRecordEventArgs : EventArgs
    {
        private paMachineRecord machine;

        public RemoveMachineRecordEventArgs(paMachineRecord machine)
        {
            this.Machine = machine;
        }

        public paMachineRecord Machine
        {
            get { return machine; }
            set { machine = value; }
        }
    }
}
