namespace LinuxAccessor.Records;

/// <summary>
/// One mounted file system of a Linux host, read from df, iostat and mount.
/// </summary>
public class LinuxLogicalDisk : LinuxRecord
{
	public string DiskName { get; set; }

	public float Capacity { get; set; } = -1f;

	public float FreeSpace { get; set; } = -1f;

	public float PrecentageFreeSpace { get; set; } = -1f;

	public string MountPoint { get; set; }

	public float DiskReadSec { get; set; } = -1f;

	public float DiskWriteSec { get; set; } = -1f;

	public float DiskReadKBps { get; set; } = -1f;

	public float DiskWriteKBps { get; set; } = -1f;

	public float DiskTransfersSec { get; set; } = -1f;

	public float DiskKBps { get; set; } = -1f;

	public string InodesTotal { get; set; }

	public string InodesUsed { get; set; }

	public string InodesFree { get; set; }

	public string FileSystem { get; set; }

	public string MountMode { get; set; }

	public override LinuxType LinuxType => LinuxType.LogicalDisk;

	public override void UpdateRecord(LinuxRecord record)
	{
		if (record is not LinuxLogicalDisk disk)
		{
			return;
		}
		ComputerName = disk.ComputerName;
		ComputerFQDN = disk.ComputerFQDN;
		Name = disk.Name;
		DiskName = disk.DiskName;
		Capacity = disk.Capacity;
		FreeSpace = disk.FreeSpace;
		PrecentageFreeSpace = disk.PrecentageFreeSpace;
		MountPoint = disk.MountPoint;
		DiskReadSec = disk.DiskReadSec;
		DiskWriteSec = disk.DiskWriteSec;
		DiskReadKBps = disk.DiskReadKBps;
		DiskWriteKBps = disk.DiskWriteKBps;
		DiskTransfersSec = disk.DiskTransfersSec;
		DiskKBps = disk.DiskKBps;
		InodesTotal = disk.InodesTotal;
		InodesUsed = disk.InodesUsed;
		InodesFree = disk.InodesFree;
		FileSystem = disk.FileSystem;
		MountMode = disk.MountMode;
	}
}
