/*
 * Direction of a cloud request; Download is zero.
 */
using CalnoRix.ZalriVio.Store.Domain;

namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories
{
    public enum SBACloudRequestType
    {
        Download,
        Upload
    }
}
