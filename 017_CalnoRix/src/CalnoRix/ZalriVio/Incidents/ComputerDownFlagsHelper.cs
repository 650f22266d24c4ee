namespace CalnoRix.ZalriVio.Incidents
{
	/// <summary>
	/// Reads and changes the down reasons of a computer-down trigger, which its settings keep as
	/// eComputerDownFlags bits.
	/// </summary>
	public static class ComputerDownFlagsHelper
	{
		/// <summary>
		/// Whether every bit of the flag is set in the flags.
		/// </summary>
		public static bool IsFlagSet(eComputerDownFlags flags, eComputerDownFlags flag)
		{
			return (flags & flag) == flag;
		}

		/// <summary>
		/// The flags with the given flag set (isSet) or cleared; the other bits are kept.
		/// </summary>
		public static eComputerDownFlags GetChangedConfigurationFlag(eComputerDownFlags flags, eComputerDownFlags flag, bool isSet)
		{
			return isSet ? flags | flag : flags & ~flag;
		}
	}
}
