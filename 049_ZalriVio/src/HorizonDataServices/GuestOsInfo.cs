/*
 * Carries two settable strings about a guest operating system, an identifier and a display form,
 * each kept in a private backing field.
 */
using System;

namespace HorizonDataServices
{
    internal class GuestOsInfo
    {
		private string _operatingSystem;
		public string OperatingSystem { get => _operatingSystem; set => _operatingSystem = value; }
		private string _operatingSystemDisplayName;
		public string OperatingSystemDisplayName { get => _operatingSystemDisplayName; set => _operatingSystemDisplayName = value; }
	}
}
