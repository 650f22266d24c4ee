/*
 * Derives the identifier for a Citrix licensing record from the record's machine ID and its
 * license identity.
 */
using CalnoRix.ZalriVio.Client.Records.CitrixLicensing;

namespace CalnoRix.ZalriVio.Client.Records
{
    public partial class CitirxLicenseIdentifier : LazyRecordIdentifier<CitrixLicensingRecord>
    {
        public CitirxLicenseIdentifier(CitrixLicensingRecord record) : base(record)
        {

        }

        protected override string GenerateId(CitrixLicensingRecord ctxl)
        {
            string machineID = ctxl.oMachine.ID;
            string citrixLicenseIdentity = ctxl.Identity;

            // Puts the literal CL between the two parts, so machine ID M1 with identity 7 gives
            // M1CL7.
            return $"{machineID}CL{citrixLicenseIdentity}";
        }
    }
}
