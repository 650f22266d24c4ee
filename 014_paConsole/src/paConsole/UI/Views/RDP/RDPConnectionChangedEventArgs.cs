/*
 * Event data holding an old and a new RDPState plus the paRepositoryRecord they apply to; the
 * parameterless constructor leaves all three at their defaults until a caller sets them.
 */
using CalnoRix.ZalriVio.Client.Records;
using System;

namespace paConsole.UI.Views.RDP
{
    public class RDPConnectionChangedEventArgs : EventArgs
    {
        private paRepositoryRecord m_oRecord;

        public RDPConnectionChangedEventArgs()
        {
        }

        public RDPState NewRDPState { get; set; }

        public RDPState OldRDPState { get; set; }

        public paRepositoryRecord Record
        {
            get
            {
                return (m_oRecord);
            }

            set
            {
                m_oRecord = value;
            }
        }
    }
}
