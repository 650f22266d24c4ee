/*
 * Package formats. Binary is 0 and the default, and GZipCSV is 1. The values are positional, so
 * adding a member before GZipCSV would change its stored number.
 */
using System.Runtime.CompilerServices;
using PropertyChanged;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Uploader;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.Uploader.CallDescriptorObjects;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using CalnoRix.ZalriVio.Uploader.EventRecords;
using CalnoRix.ZalriVio.Uploader.Exceptions;
using CalnoRix.Enterprise.Exceptions;
using CalnoRix.Security.Sessions;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    public enum ZalriVioPackageFormat { Binary, GZipCSV}
}
