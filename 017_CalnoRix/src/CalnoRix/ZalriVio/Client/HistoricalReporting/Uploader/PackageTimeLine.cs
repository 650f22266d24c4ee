/*
 * Mutable holder pairing an integer Duration with the TimeSpan end time of the last package,
 * without validation.
 */
using System;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader;

public class PackageTimeLine
{
	private int duration;

	private TimeSpan lastPackageEndTime;

	public int Duration
	{
		get
		{
			return duration;
		}
		set
		{
			duration = value;
		}
	}

	public TimeSpan LastPackageEndTime
	{
		get
		{
			return lastPackageEndTime;
		}
		set
		{
			lastPackageEndTime = value;
		}
	}
}
