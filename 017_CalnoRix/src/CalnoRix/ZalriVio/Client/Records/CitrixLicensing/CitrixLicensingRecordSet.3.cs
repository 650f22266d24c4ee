/*
 * Declares the record set for CitrixLicensingRecord entries; all of its behaviour comes from the
 * generic machine resource record set base.
 */
using ZalriVio.Common.Enums;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Schema.References;

namespace CalnoRix.ZalriVio.Client.Records.CitrixLicensing
{
    public class CitrixLicensingRecordSet : paMachineResourceRecordSet<CitrixLicensingRecord>
    {
        public CitrixLicensingRecordSet() : base()
        { }
    }
}
