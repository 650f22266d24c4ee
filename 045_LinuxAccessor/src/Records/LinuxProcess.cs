using System;

namespace LinuxAccessor.Records;

/// <summary>
/// One process of a Linux host, read from ps, pidstat and /proc/*/exe.
/// </summary>
public class LinuxProcess : LinuxRecord
{
	public string PID { get; set; }

	public string User { get; set; }

	public string PPID { get; set; }

	public string NicePriority { get; set; }

	public float CPU { get; set; } = -1f;

	public float MemoryWorkingSet { get; set; } = -1f;

	public float NumThreads { get; set; } = -1f;

	public DateTime StartTime { get; set; }

	public float DiskRead { get; set; } = -1f;

	public float DiskWrite { get; set; } = -1f;

	public string ExePath { get; set; } = string.Empty;

	public override LinuxType LinuxType => LinuxType.Process;

	/// <summary>
	/// A process is known by its PID, as the collector keys them.
	/// </summary>
	public override string Identity => LinuxType + "|" + ComputerFQDN + "|" + PID;

	public override void UpdateRecord(LinuxRecord record)
	{
		if (record is not LinuxProcess process)
		{
			return;
		}
		ComputerName = process.ComputerName;
		ComputerFQDN = process.ComputerFQDN;
		Name = process.Name;
		PID = process.PID;
		User = process.User;
		PPID = process.PPID;
		NicePriority = process.NicePriority;
		CPU = process.CPU;
		MemoryWorkingSet = process.MemoryWorkingSet;
		NumThreads = process.NumThreads;
		StartTime = process.StartTime;
		DiskRead = process.DiskRead;
		DiskWrite = process.DiskWrite;
		ExePath = process.ExePath;
	}
}
