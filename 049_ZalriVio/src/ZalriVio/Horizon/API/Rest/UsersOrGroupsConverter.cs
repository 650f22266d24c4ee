/*
 * Wraps a local user-or-group summary's DisplayName in a new UserOrGroupInfo and drops every other
 * field.
 */
using HorizonRestProvider.HorizonObjectsData;
namespace ZalriVio.Horizon.API.Rest
{
    public class UsersOrGroupsConverter : IConverter<UserOrGroupInfo, UserOrGroupLocalSummaryInfo>
    {
        public UserOrGroupInfo Convert(UserOrGroupLocalSummaryInfo info)
        {
            return new UserOrGroupInfo {DisplayName = info.DisplayName};
        }
    }
}
