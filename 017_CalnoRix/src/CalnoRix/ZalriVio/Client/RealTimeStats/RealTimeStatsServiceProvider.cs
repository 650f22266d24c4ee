/*
 * Describes one stats endpoint by its address and priority. Each CreateService call builds a new
 * SOAP client wrapper pointed at the current Address.
 */
using System;
using CalnoRix.ZalriVio.RealTimeStats;

namespace CalnoRix.ZalriVio.Client.RealTimeStats
{
  public class RealTimeStatsServiceProvider
  {
    #region Fields
    private String _address;
    private int _priority;
    #endregion

    #region Properties
    public String Address
    {
      get { return _address; }
      set { _address = value; }
    }

    public int Priority
    {
      get { return _priority; }
      set { _priority = value; }
    }
    #endregion

    public RealTimeStatsServiceProvider()
    {
    }

    public IRealTimeStatsService CreateService()
    {
      return new RealTimeStatsServiceWSClientWrapper(Address);
    }
  }
}
