/*
 * Builds the audit-details configuration for computer models as one fluent chain on a new
 * AuditDetailsBuilderConfig. It labels entries as "Machine", identifies objects by Name and
 * ObjectGuid, prefixes update activity with "Edit", and registers labelled custom properties.
 */
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.Computers;
using System;

namespace FolderTreeSync {
internal class ComputerAuditConfigBuilder{
/// <summary>
/// Nothing is stored on the builder, so each call constructs and returns a fresh config.
/// </summary>
public ZalriVio.Auditing.Models.AuditDetailsBuilderConfig<ZalriVio.ConfigurationModels.Models.Computers.ComputerModel> BuildAuditConfig(){
// ParentGuid is used twice, as the "Folder Path" custom property and as the object folder path.
// Site, folder and monitor-exclusion values carry a translator type argument, while the other
// custom properties pass raw values.
return new ZalriVio.Auditing.Models.AuditDetailsBuilderConfig<ZalriVio.ConfigurationModels.Models.Computers.ComputerModel>().ClearDefaultAuditProperties().WithEntityName("Machine").WithObjectNameProperty<string>(x => x.Name).WithObjectGuidProperty<string>(x => x.ObjectGuid).WithExplicitObjectType("Machine").WithUpdateActivityPrefix("Edit").WithCustomAuditProperty<long?>(x => x.OutboundReadySqn, "Outbound Ready SQN", true, (Func<ZalriVio.ConfigurationModels.Models.Computers.ComputerModel,bool>) null).WithCustomAuditProperty<CalnoRix.Core.Auditing.ISiteNameTranslator,string>(x => x.SiteId, "Site", true, (Func<ZalriVio.ConfigurationModels.Models.Computers.ComputerModel,bool>) null).WithCustomAuditProperty<CalnoRix.Core.Auditing.IFolderPathTranslator,string>(x => x.ParentGuid, "Folder Path", true, (Func<ZalriVio.ConfigurationModels.Models.Computers.ComputerModel,bool>) null).WithCustomAuditProperty<CalnoRix.Core.Auditing.EnumValTranslator<CalnoRix.Core.InheritYesNo>,int>(x => x.ExcludeFromMonitor, "Excluded From Monitor", true, (Func<ZalriVio.ConfigurationModels.Models.Computers.ComputerModel,bool>) null).WithCustomAuditProperty<int>(x => x.Port, "Port", true, (Func<ZalriVio.ConfigurationModels.Models.Computers.ComputerModel,bool>) null).WithCustomAuditProperty<string>(x => x.DomainDnsName, "DNS", true, (Func<ZalriVio.ConfigurationModels.Models.Computers.ComputerModel,bool>) null).WithObjectFolderPathProperty<CalnoRix.Core.Auditing.IFolderPathTranslator,string>(x => x.ParentGuid);
}
}
}
