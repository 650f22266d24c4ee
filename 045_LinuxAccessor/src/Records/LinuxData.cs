using System.Collections.Generic;

namespace LinuxAccessor.Records;

/// <summary>
/// What one collection from a Linux host returns: the machine, and on refresh its processes and
/// logical disks.
/// </summary>
public class LinuxData
{
	public LinuxComputer Computer { get; set; }

	public List<LinuxProcess> Processes { get; set; } = new List<LinuxProcess>();

	public List<LinuxLogicalDisk> LogicalDisks { get; set; } = new List<LinuxLogicalDisk>();
}
