/*
 * Lists the record kinds that subclasses report, plus the categories of connection errors.
 */
namespace NetScaler
{
    public enum NetScalerType
    {
        NetScalerApp,
        LoadBalancer,
        LBServiceGroup,
        LBService,
        HDXSession,
        Gateway,
        STA,
        NIC
    }

    public enum NetScalerErrorType
    {
        Unknown,
        Url,
        Crendentials,
        Connected
    }

}
