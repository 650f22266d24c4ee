/*
 * WCF contract with two operations reporting crossed general or crossed NetScaler license
 * restrictions.
 */
using System.ServiceModel;

namespace CalnoRix.ZalriVio.Client.RestrictionsManager
{
    [ServiceContract]
    public interface ILicenseRestrictionsOperations
    {
        [OperationContract]
        void CrossedRestrictions();
        
        [OperationContract]
        void CrossedNetScalerRestrictions();
    }
}
