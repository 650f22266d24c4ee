namespace CalnoRix.ZalriVio.Client.Records.CitrixLicensing
{
   /// <summary>
   /// Typed collection of licensing records; adds nothing to the base record set.
   /// </summary>
   public class CitrixLicensingRecordSet : paMachineResourceRecordSet<CitrixLicensingRecord>
    {
      
    }
}
