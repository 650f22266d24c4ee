/*
 * Event arguments carrying a resolved machine entry and a completion flag, which start as null and
 * false and can be set by handlers.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Query
{
  public class ResolveManchineEventArgs : EventArgs
  {
    ResolveMachineEntry _entry;
    bool _completed = false;

    public ResolveManchineEventArgs()
    {
    }

    public ResolveMachineEntry Entry
    {
      get { return _entry; }
      set { _entry = value; }
    }

    public bool Completed
    {
      get { return _completed; }
      set { _completed = value; }
    }

  }
}
