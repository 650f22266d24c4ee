/*
 * Holds a flag for whether a ping test runs. The parameterless constructor sets it to true.
 */
namespace CalnoRix.ZalriVio.Client.Query.Interfaces
{
  public class PingCheckStatus
  {
    bool _doPingTest;

    public PingCheckStatus()
    {
      DoPingTest = true;
    }

    public PingCheckStatus(bool doPingTest)
    {
      DoPingTest = doPingTest;
    }

    public bool DoPingTest
    {
      get { return _doPingTest; }
      set { _doPingTest = value; }
    }
  }
}
