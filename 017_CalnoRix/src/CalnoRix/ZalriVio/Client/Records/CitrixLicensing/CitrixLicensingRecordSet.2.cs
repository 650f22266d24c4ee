/*
 * Declares a record set of CitrixLicensingRecord items on the machine-resource record set base,
 * adding no members.
 */
using CalnoRix.ZalriVio.Client.Schema.Licensing;
using CalnoRix.ZalriVio.Configuration.Models.Repositories;

namespace CalnoRix.ZalriVio.Client.Records.CitrixLicensing
{
    public class CitrixLicensingRecordSet : paMachineResourceRecordSet<CitrixLicensingRecord>
    {
    }
}
