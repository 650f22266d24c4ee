/*
 * Declares no members of its own; it passes the client and URL providers and a
 * UsersOrGroupsConverter to the generic DataService base, typed with UserOrGroupInfo and
 * UserOrGroupLocalSummaryInfo.
 */
using HorizonRestProvider.HorizonObjectsData;
namespace ZalriVio.Horizon.API.Rest
{
    public class UsersOrGroupsDataService : DataService<UserOrGroupInfo, UserOrGroupLocalSummaryInfo>, IUsersOrGroupsDataService
    {
        public UsersOrGroupsDataService(Interfaces.IClientProvider clientProvider, Interfaces.IUrlProvider urlProvider) : base(clientProvider, urlProvider, new UsersOrGroupsConverter()) { }
    }
}
