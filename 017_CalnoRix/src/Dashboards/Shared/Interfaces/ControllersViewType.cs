/*
 * Controller views a dashboard can show, each pairing an area (services, registry, file system,
 * installed software) with a scope. None comes last.
 */
using System.Net.Http;
using System.Windows.Forms;
using Dashboards.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;

namespace Dashboards.Shared.Interfaces
{
    public enum ControllersViewType { Services, RegistryComputers, RegistryUsers, FileSystemComputers, FileSystemShared, InstalledSoftwaresComputers, InstalledSoftwaresUsers, None }
}
