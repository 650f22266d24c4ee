/*
 * Holds byte counters and a management address for one interface, as a NetScalerRecord tagged
 * NetScalerType.NIC. UpdateRecord copies all three values from another NIC in place, so an
 * existing object takes fresh values without being replaced.
 */
using System;

namespace NetScaler
{
    public class NIC : NetScalerRecord
    {
        private Int64 _bytesOut;
        private Int64 _bytesIn;
        private string _managementIP;

        public NIC()
        {

        }

        public Int64 BytesOut
        {
            get
            {
                return this._bytesOut;
            }

            set
            {
                this._bytesOut = value;
            }
        }

        public Int64 BytesIn
        {
            get
            {
                return this._bytesIn;
            }

            set
            {
                this._bytesIn = value;
            }
        }

        public string ManagementIP
        {
            get
            {
                return this._managementIP;
            }

            set
            {
                this._managementIP = value;
            }
        }

        public override NetScalerType NetScalerType
        {
            get
            {
                return NetScalerType.NIC;
            }
        }

        public override void UpdateRecord(NetScalerRecord record)
        {
            // A record of another type makes this cast yield null, and the method returns with
            // nothing changed.
            NIC stream = record as NIC;
            if (null == stream)
                return;

            BytesOut = stream.BytesOut;
            BytesIn = stream.BytesIn;
            ManagementIP = stream.ManagementIP;
        }
    }


}
