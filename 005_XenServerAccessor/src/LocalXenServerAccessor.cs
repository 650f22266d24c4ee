/*
 * Declares shared types for reaching a XenServer: a protocol choice, a delegate that fetches
 * XenAPI records for one object type through a session, and an interface for wrapped records.
 */
using log4net;
using log4net.Config;
using System.Collections.Generic;
using XenAPI;

namespace XenServerAccessor
{
    public enum ConnectionProtocol
    {
        AutoDetect,
        Https,
        Http
    }

    /// <summary>
    /// Returns the fetched records keyed by each object's XenRef.
    /// </summary>
    public delegate Dictionary<XenRef<T>, T> RepositoryFunc<T>(Session session) where T : XenObject<T>;

    public interface IXenRecordWrapper
    {
        string CuUUID { get; }

        string UUID { get; }

        string TypeName { get; }

        List<XenObjWrapper> GetAssociatedXenObjects();

        void UpdateUptimeInSeconds(Dictionary<string, double> cachedValues, int interval);
    }
}
