/*
 * Defines the exceptions raised by remote data access for a missing schema, a missing table, or a
 * failed drilldown, which also carries a numeric error code and a node identifier.
 */
using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Exceptions
{
  public class SchemaNotFoundException : Exception
  {
    public SchemaNotFoundException(string message) : base(message)
    {
    }
  }

  public class TableNotFoundException : Exception
  {
    public TableNotFoundException(string message) : base(message)
    {
    }
  }

  public class DrilldownException : Exception
  {
    public string NodeId { get; set; }

    public int ErrorCode { get; set; }

    public DrilldownException(string msg, int errCode ) : base(msg)
    {
      ErrorCode = errCode;
    }
  }
}
