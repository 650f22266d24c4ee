using System;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.Records.CitrixLicensing
{
    /// <summary>
    /// A licence that a licence server on a machine reports: one product, edition, type and model,
    /// with its count and how many are in use. Its resource ID is its ObjectId.
    /// </summary>
    public class CitrixLicensingRecord : paMachineResourceRecord
    {
        public CitrixLicensingRecord(CitrixLicenseCreationParams param) : base(param)
        {
        }

        public override eEntityType EntityType => eEntityType.CitrixLicensing;

        /// <summary>
        /// The product, edition, licence type and licence model, which together tell the licences
        /// of one server apart.
        /// </summary>
        public override string Identity =>
            string.Join(" ", Convert.ToString(GetProperty("ctxProduct")), Convert.ToString(GetProperty("ctxLicenseEdition")),
                Convert.ToString(GetProperty("ctxLicenseType")), Convert.ToString(GetProperty("ctxLicenseModel")));

        public override int GetResourceId()
        {
            return ObjectId;
        }
    }
}
