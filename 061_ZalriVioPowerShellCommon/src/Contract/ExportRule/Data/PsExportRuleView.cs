/*
 * Export views with explicit values 0 to 10. The numbering differs from DumpViewType; for example,
 * Hosts is 1 here and 6 there.
 */
using System.Xml.Serialization;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.ExportRule.Data;


public enum PsExportRuleView
{
    Folders = 0,
    Hosts = 1,
    Machines = 2,
    Sessions = 3,
    Processes = 4,
    Accounts = 5,
    Applications = 6,
    ApplicationProcesses = 7,
    Disks = 8,
    Networks = 9,
    UserProfiles = 10,
}
