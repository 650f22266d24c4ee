/*
 * Holds one Linux computer's inventory and performance readings as plain settable properties, and
 * lets an existing instance take over another instance's values in place. UpdateRecord copies all
 * 21 properties declared here plus the inherited ComputerName and ComputerFQDN from the source. A
 * caller can therefore keep one object and refresh it from a newer reading instead of replacing
 * the reference. The LinuxType override tags every instance as a computer record.
 */
using System;

namespace LinuxAccessor.Records;

public class LinuxComputer : LinuxRecord
{
	private string operatingSystem;

	private int oSMajorVersion;

	private string oSMinorVersion;

	/// <summary>
	/// Numeric readings from here on start at -1 rather than 0, so a value never assigned differs
	/// from a measured zero; the version, memory and uptime fields above keep their type defaults
	/// instead.
	/// </summary>
	private int cPULogicalProcessors = -1;

	private float memory;

	/// <summary>
	/// Uptime and UptimeInSeconds are separate fields assigned independently; nothing in this class
	/// keeps the two consistent with each other.
	/// </summary>
	private DateTime uptime;

	private double uptimeInSeconds;

	private float cpu = -1f;

	private float memoryUtilization = -1f;

	private double netTotal = -1.0;

	private float freeSpaceOnSystemDrive = -1f;

	private double netReceived = -1.0;

	private double netSent = -1.0;

	private double netErrIn = -1.0;

	private double netErrOut = -1.0;

	private DateTime computerLocalTime;

	private string systemType;

	private int processes = -1;

	private float avgDiskReadTime = -1f;

	private float avgDiskWriteTime = -1f;

	private string physicalAddresses;

	public string OperatingSystem
	{
		get
		{
			return operatingSystem;
		}
		set
		{
			operatingSystem = value;
		}
	}

	public int OSMajorVersion
	{
		get
		{
			return oSMajorVersion;
		}
		set
		{
			oSMajorVersion = value;
		}
	}

	public string OSMinorVersion
	{
		get
		{
			return oSMinorVersion;
		}
		set
		{
			oSMinorVersion = value;
		}
	}

	public int CPULogicalProcessors
	{
		get
		{
			return cPULogicalProcessors;
		}
		set
		{
			cPULogicalProcessors = value;
		}
	}

	public float Memory
	{
		get
		{
			return memory;
		}
		set
		{
			memory = value;
		}
	}

	public DateTime Uptime
	{
		get
		{
			return uptime;
		}
		set
		{
			uptime = value;
		}
	}

	public double UptimeInSeconds
	{
		get
		{
			return uptimeInSeconds;
		}
		set
		{
			uptimeInSeconds = value;
		}
	}

	public float CPU
	{
		get
		{
			return cpu;
		}
		set
		{
			cpu = value;
		}
	}

	public float MemoryUtilization
	{
		get
		{
			return memoryUtilization;
		}
		set
		{
			memoryUtilization = value;
		}
	}

	public double NetTotal
	{
		get
		{
			return netTotal;
		}
		set
		{
			netTotal = value;
		}
	}

	public float FreeSpaceOnSystemDrive
	{
		get
		{
			return freeSpaceOnSystemDrive;
		}
		set
		{
			freeSpaceOnSystemDrive = value;
		}
	}

	public double NetReceived
	{
		get
		{
			return netReceived;
		}
		set
		{
			netReceived = value;
		}
	}

	public double NetSent
	{
		get
		{
			return netSent;
		}
		set
		{
			netSent = value;
		}
	}

	public double NetErrIn
	{
		get
		{
			return netErrIn;
		}
		set
		{
			netErrIn = value;
		}
	}

	public double NetErrOut
	{
		get
		{
			return netErrOut;
		}
		set
		{
			netErrOut = value;
		}
	}

	public DateTime ComputerLocalTime
	{
		get
		{
			return computerLocalTime;
		}
		set
		{
			computerLocalTime = value;
		}
	}

	public string SystemType
	{
		get
		{
			return systemType;
		}
		set
		{
			systemType = value;
		}
	}

	public int Processes
	{
		get
		{
			return processes;
		}
		set
		{
			processes = value;
		}
	}

	public float AvgDiskReadTime
	{
		get
		{
			return avgDiskReadTime;
		}
		set
		{
			avgDiskReadTime = value;
		}
	}

	public float AvgDiskWriteTime
	{
		get
		{
			return avgDiskWriteTime;
		}
		set
		{
			avgDiskWriteTime = value;
		}
	}

	public string PhysicalAddresses
	{
		get
		{
			return physicalAddresses;
		}
		set
		{
			physicalAddresses = value;
		}
	}

	/// <summary>
	/// Constant for every instance, whatever its property values.
	/// </summary>
	public override LinuxType LinuxType => LinuxType.Computer;

	public override void UpdateRecord(LinuxRecord record)
	{
		// A null argument or any other record kind fails this pattern, so the method returns with
		// nothing changed and raises no error.
		if (record is not LinuxComputer linuxComputer)
		{
			return;
		}
		// Each property is copied unconditionally, so a -1 or default value in the source
		// overwrites an earlier real reading held here; the identity fields from the base record
		// are replaced as well.
		ComputerName = linuxComputer.ComputerName;
		ComputerFQDN = linuxComputer.ComputerFQDN;
		OperatingSystem = linuxComputer.OperatingSystem;
		OSMajorVersion = linuxComputer.OSMajorVersion;
		OSMinorVersion = linuxComputer.OSMinorVersion;
		CPULogicalProcessors = linuxComputer.CPULogicalProcessors;
		Memory = linuxComputer.Memory;
		Uptime = linuxComputer.Uptime;
		UptimeInSeconds = linuxComputer.UptimeInSeconds;
		CPU = linuxComputer.CPU;
		MemoryUtilization = linuxComputer.MemoryUtilization;
		NetTotal = linuxComputer.NetTotal;
		FreeSpaceOnSystemDrive = linuxComputer.FreeSpaceOnSystemDrive;
		NetReceived = linuxComputer.NetReceived;
		NetSent = linuxComputer.NetSent;
		NetErrIn = linuxComputer.NetErrIn;
		NetErrOut = linuxComputer.NetErrOut;
		ComputerLocalTime = linuxComputer.ComputerLocalTime;
		SystemType = linuxComputer.SystemType;
		Processes = linuxComputer.Processes;
		AvgDiskReadTime = linuxComputer.AvgDiskReadTime;
		AvgDiskWriteTime = linuxComputer.AvgDiskWriteTime;
		PhysicalAddresses = linuxComputer.PhysicalAddresses;
	}
}
