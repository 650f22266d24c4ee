/*
 * Exposes a single TimeSpan interval, read through a property rather than passed in.
 */
using System;

namespace paClient.Core.Infrastructure
{
	internal interface IIntervalProvider
	{
		TimeSpan Interval { get; }
	}
}
