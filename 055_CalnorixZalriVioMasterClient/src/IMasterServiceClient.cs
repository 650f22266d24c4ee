/*
 * Declares the three master-status operations that each client type offers; every operation takes
 * the same identifier, database name, session token and independent-sites data.
 */
namespace Calnorix.ZalriVio.Master.Client
{
    public interface IMasterServiceClient
    {
        CheckMasterResponse CheckMasterStatus(Identifier identifier, string dbFriendlyName, string currentSessionJwt, IndependentSitesMasterData independentSitesData);

        CheckMasterResponse GetMasterStatus(Identifier identifier, string dbFriendlyName, string currentSessionJwt, IndependentSitesMasterData independentSitesData);

        void NotifierCheckout(Identifier identifier, string dbFriendlyName, string currentSessionJwt, IndependentSitesMasterData independentSitesData);
    }
}
