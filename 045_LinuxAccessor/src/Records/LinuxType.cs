namespace LinuxAccessor.Records;

/// <summary>
/// The kind of a record collected from a Linux host.
/// </summary>
public enum LinuxType
{
	Computer,
	Process,
	LogicalDisk
}
