namespace CalnoRix.Security.Sessions
{
    /// <summary>
    /// A web service response that is given the security token its call went out with.
    /// </summary>
    public interface IAcceptSecurityToken
    {
        void SetSecurityToken(SecurityToken oSecurityToken);
    }
}
