using System;

namespace LinuxAccessor.Records;

/// <summary>
/// What every record collected from a Linux host shares: the machine it belongs to, its name and
/// the GUID that the collector derives from its identity.
/// </summary>
public abstract class LinuxRecord
{
	public string ComputerName { get; set; }

	public string ComputerFQDN { get; set; }

	public string Name { get; set; }

	public Guid GeneratedGuid { get; set; }

	public abstract LinuxType LinuxType { get; }

	/// <summary>
	/// Names the record within its host, so the same object gets the same GUID on every refresh.
	/// </summary>
	public virtual string Identity => LinuxType + "|" + ComputerFQDN + "|" + Name;

	public abstract void UpdateRecord(LinuxRecord record);
}
