using System;

namespace CalnoRix.RegMasterShared
{
    /// <summary>
    /// The machine could not read a user's registry hive because it is not available (the agent
    /// reports the reason "unavalilableUserHive"); the message is the agent's.
    /// </summary>
    [Serializable]
    public class UserHiveUnavailableException : Exception
    {
        public UserHiveUnavailableException(string message)
            : base(message)
        {
        }
    }
}
