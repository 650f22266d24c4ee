namespace ZalriVio.Horizon.API.Rest
{
    /// <summary>
    /// Local users and groups, looked up by user id for their display names.
    /// </summary>
    public interface IUsersOrGroupsDataService : IDataService<UserOrGroupInfo>
    {
    }
}
