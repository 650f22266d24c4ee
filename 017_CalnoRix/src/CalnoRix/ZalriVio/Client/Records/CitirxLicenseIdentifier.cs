/*
 * Builds a Citrix licensing record's ID by joining the machine's ID and the record's Identity
 * around the literal CL.
 */
using paClient.Core;

namespace CalnoRix.ZalriVio.Client.Records
{
    public partial class CitirxLicenseIdentifier : LazyRecordIdentifier<CitrixLicensing.CitrixLicensingRecord>
    {
        public CitirxLicenseIdentifier(CitrixLicensing.CitrixLicensingRecord record) : base(record)
        {
        }

        protected override string GenerateId(CitrixLicensing.CitrixLicensingRecord ctxl)
        {
            string machineGuid = ctxl.oMachine.ID;
            string identity = ctxl.Identity;

            // Machine ID M1 with identity U7 gives M1CLU7.
            return $"{machineGuid}CL{identity}";
        }
    }
}
