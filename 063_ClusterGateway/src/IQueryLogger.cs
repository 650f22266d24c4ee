using System;

namespace ClusterGateway;

/// <summary>
/// Log of the gateway: plain errors and named events with key/value pairs.
/// </summary>
public interface IQueryLogger
{
    void VerboseEvent(string eventName, params Tuple<string, object>[] args);

    void ErrorEvent(string eventName, params Tuple<string, object>[] args);

    void LogError(string message, Exception exception);
}
