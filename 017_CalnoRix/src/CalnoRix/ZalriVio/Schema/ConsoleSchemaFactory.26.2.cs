/*
 * Builds the console's derived view tables in the shared schema from four named associations and
 * one top descriptor. RegisterNamedAssociations and RegisterTopDescriptors only record descriptors
 * on the static ZalriVioSchemaFactory.Schema. BuildAssociationTables and BuildTopTables later read
 * those descriptors back, so each register step has to run before its build step, and every member
 * or source table it names must already be in Schema. Each build step also replaces the static
 * DefaultCounters map with a copy that has an empty counter collection added for every new view.
 * Association views also get four virtual fields whose values come from property getters
 * registered alongside them.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.SchemaFields;
using System.Linq;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.SchemaFields.VirtualProperties;
using CalnoRix.ZalriVio.Miscellaneous;

namespace CalnoRix.ZalriVio.Schema
{
  /// <summary>
  /// Registers the console's named associations and top descriptors and builds their view tables.
  /// Each view table is cloned from a source table, copies its fields through CreateAuxiliaryField, and is added to
  /// the shared schema.
  /// </summary>
  public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
  {
    /// <summary>
    /// Records four associations: ComputerView, SessionsView, AccountsView and HostsView. Each
    /// member gives a table name, a position and a folder-path field name. Each link pairs a field
    /// of one member with a field of another, plus a trailing integer. The member at position 0
    /// matters later, because BuildAssociationTables sorts members by position and clones the table
    /// at index 0 as the base of the view.
    /// </summary>
    private void RegisterNamedAssociations()
    {
      ZalriVioSchema schema = ZalriVioSchemaFactory.Schema;
      // Computers has position 0, so its table is the base of ComputerView. The other nine members
      // only add fields whose names the view does not already have.
      NamedAssociationDescriptor associationDescriptor1 = new NamedAssociationDescriptor("ComputerView");
      associationDescriptor1.Memebers.Add(new NamedAssociationMemeber("Computers", 0, "ParentFolderPath"));
      associationDescriptor1.Memebers.Add(new NamedAssociationMemeber("VMs", 1, "hFolderPath"));
      associationDescriptor1.Memebers.Add(new NamedAssociationMemeber("XD_VDA", 2, "xdVDAFolderPath"));
      associationDescriptor1.Memebers.Add(new NamedAssociationMemeber("XD_Brokers", 3, "xdBrokerFolderPath"));
      associationDescriptor1.Memebers.Add(new NamedAssociationMemeber("AwsComputer", 4, "awsParentFolder"));
      associationDescriptor1.Memebers.Add(new NamedAssociationMemeber("AgentConnectionState", 5, ""));
      associationDescriptor1.Memebers.Add(new NamedAssociationMemeber("CloudConnector", 6, "xdBrokerFolderPath"));
      associationDescriptor1.Memebers.Add(new NamedAssociationMemeber("AzureComputer", 7, "AzureParentFolderPath"));
      associationDescriptor1.Memebers.Add(new NamedAssociationMemeber("MonitorMetrics", 8, "MonitorParentFolderPath"));
      associationDescriptor1.Memebers.Add(new NamedAssociationMemeber("AwsWorkspace", 9, "AwsParentFolderPath"));
      associationDescriptor1.Links.Add(new NamedAssoicationJoinDescriptor("Computers", "OAN", "", "", 0));
      // Only the two sPhysicalAddresses links pass 1 as the trailing argument; every other link in
      // this method passes 0.
      associationDescriptor1.Links.Add(new NamedAssoicationJoinDescriptor("Computers", "sPhysicalAddresses", "AwsComputer", "sPhysicalAddresses", 1));
      associationDescriptor1.Links.Add(new NamedAssoicationJoinDescriptor("Computers", "sName", "AwsWorkspace", "sName", 0));
      associationDescriptor1.Links.Add(new NamedAssoicationJoinDescriptor("Computers", "sPhysicalAddresses", "VMs", "sPhysicalAddresses", 1));
      // Several links can join the same pair of members. Computers reaches XD_VDA through FQDN,
      // EntraJoinedHostName and unitedAssosiationProperty, each added as a separate entry.
      associationDescriptor1.Links.Add(new NamedAssoicationJoinDescriptor("Computers", "FQDN", "XD_VDA", "GuestHostName", 0));
      associationDescriptor1.Links.Add(new NamedAssoicationJoinDescriptor("Computers", "EntraJoinedHostName", "XD_VDA", "GuestHostName", 0));
      associationDescriptor1.Links.Add(new NamedAssoicationJoinDescriptor("Computers", "unitedAssosiationProperty", "XD_VDA", "unitedAssosiationProperty", 0));
      associationDescriptor1.Links.Add(new NamedAssoicationJoinDescriptor("Computers", "FQDN", "XD_Brokers", "sName", 0));
      associationDescriptor1.Links.Add(new NamedAssoicationJoinDescriptor("Computers", "unitedAssosiationPropertyForConnectionServer", "XD_Brokers", "unitedAssosiationPropertyForAgent", 0));
      associationDescriptor1.Links.Add(new NamedAssoicationJoinDescriptor("XD_VDA", "GuestHostName", "XD_Brokers", "sName", 0));
      associationDescriptor1.Links.Add(new NamedAssoicationJoinDescriptor("VMs", "VMUUID", "XD_VDA", "xdHostedMachineID", 0));
      associationDescriptor1.Links.Add(new NamedAssoicationJoinDescriptor("VMs", "GuestHostName", "XD_VDA", "GuestHostName", 0));
      associationDescriptor1.Links.Add(new NamedAssoicationJoinDescriptor("VMs", "GuestHostName", "XD_Brokers", "unitedAssosiationPropertyForVSphere", 0));
      associationDescriptor1.Links.Add(new NamedAssoicationJoinDescriptor("Computers", "ObjectGuid", "AgentConnectionState", "ComputerGuid", 0));
      associationDescriptor1.Links.Add(new NamedAssoicationJoinDescriptor("VMs", "GuestHostName", "CloudConnector", "sName", 0));
      associationDescriptor1.Links.Add(new NamedAssoicationJoinDescriptor("Computers", "FQDN", "CloudConnector", "sName", 0));
      associationDescriptor1.Links.Add(new NamedAssoicationJoinDescriptor("XD_VDA", "GuestHostName", "CloudConnector", "sName", 0));
      associationDescriptor1.Links.Add(new NamedAssoicationJoinDescriptor("Computers", "AzureMachineID", "AzureComputer", "AzureVMID", 0));
      associationDescriptor1.Links.Add(new NamedAssoicationJoinDescriptor("Computers", "sName", "AzureComputer", "sName", 0));
      associationDescriptor1.Links.Add(new NamedAssoicationJoinDescriptor("XD_VDA", "sName", "AzureComputer", "sName", 0));
      associationDescriptor1.Links.Add(new NamedAssoicationJoinDescriptor("Computers", "FQDN", "MonitorMetrics", "MonitorFQDN", 0));
      associationDescriptor1.Links.Add(new NamedAssoicationJoinDescriptor("VMs", "sName", "AzureComputer", "sName", 0));
      // Each option names one field and passes an ordered list of member tables to SetPriority.
      // The order differs by field: sOSCaption lists Computers first, while ServerLoad lists
      // XD_VDA first.
      associationDescriptor1.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("sOSCaption").SetPriority("Computers", "XD_VDA", "VMs"));
      associationDescriptor1.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("sOSVersion").SetPriority("Computers", "XD_VDA", "VMs"));
      associationDescriptor1.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("ServerLoad").SetPriority("XD_VDA", "Computers"));
      associationDescriptor1.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("XDeskGroup").SetPriority("XD_VDA", "Computers"));
      associationDescriptor1.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("XDeskKind").SetPriority("XD_VDA", "Computers"));
      associationDescriptor1.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("XDeskDeskState").SetPriority("XD_VDA", "Computers"));
      associationDescriptor1.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("XDeskVDAversion").SetPriority("XD_VDA", "Computers"));
      associationDescriptor1.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("VMHorizonVersion").SetPriority("XD_VDA", "Computers"));
      associationDescriptor1.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("XDeskMCSImageStatus").SetPriority("XD_VDA", "Computers"));
      associationDescriptor1.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("XDeskCatalogName").SetPriority("XD_VDA", "Computers"));
      associationDescriptor1.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("LogOnStatus").SetPriority("XD_VDA", "Computers"));
      associationDescriptor1.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("sIPAddresses").SetPriority("VMs", "Computers"));
      associationDescriptor1.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("TotalReadRate").SetPriority("VMs", "Computers", "XD_VDA"));
      associationDescriptor1.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("TotalWriteRate").SetPriority("VMs", "Computers", "XD_VDA"));
      associationDescriptor1.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("GuestHostName").SetPriority("XD_VDA", "VMs"));
      associationDescriptor1.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("vmName").SetPriority("AwsComputer", "VMs"));
      associationDescriptor1.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("iCPUCount").SetPriority("AwsComputer", "Computers"));
      associationDescriptor1.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("iTotalRAM").SetPriority("AwsComputer", "Computers"));
      associationDescriptor1.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("IsVM").SetPriority("VMs", "Computers"));
      associationDescriptor1.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("IsAws").SetPriority("AwsComputer", "Computers"));
      associationDescriptor1.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("IsVDA").SetPriority("XD_VDA", "Computers"));
      associationDescriptor1.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("IsBroker").SetPriority("XD_Brokers", "Computers"));
      associationDescriptor1.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("Status").SetPriority("AgentConnectionState", "Computers"));
      associationDescriptor1.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("IsAzure").SetPriority("AzureComputer", "Computers"));
      // The descriptor is added only after its members, links and options are filled in.
      schema.AddNamedAssoication(associationDescriptor1);
      // Sessions has position 0 and becomes the base table. XD_Sessions and AvdUserSessions each
      // join to it through a single field pair.
      NamedAssociationDescriptor associationDescriptor2 = new NamedAssociationDescriptor("SessionsView");
      associationDescriptor2.Memebers.Add(new NamedAssociationMemeber("Sessions", 0, ""));
      associationDescriptor2.Memebers.Add(new NamedAssociationMemeber("XD_Sessions", 1, "xdFolderPath"));
      associationDescriptor2.Memebers.Add(new NamedAssociationMemeber("AvdUserSessions", 2, ""));
      associationDescriptor2.Links.Add(new NamedAssoicationJoinDescriptor("Sessions", "XDSessionUUID", "XD_Sessions", "ObjectGuid", 0));
      associationDescriptor2.Links.Add(new NamedAssoicationJoinDescriptor("Sessions", "UnitedAssosiationProperty", "XD_Sessions", "hzUnitedAssosiationProperty", 0));
      associationDescriptor2.Links.Add(new NamedAssoicationJoinDescriptor("Sessions", "MachineSessionLink", "AvdUserSessions", "MachineSessionLink", 0));
      // Every session option gives XD_Sessions before Sessions.
      associationDescriptor2.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("hzAgentVersion").SetPriority("XD_Sessions", "Sessions"));
      associationDescriptor2.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("vmClientMachineDomain").SetPriority("XD_Sessions", "Sessions"));
      associationDescriptor2.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("vmIsTunneled").SetPriority("XD_Sessions", "Sessions"));
      associationDescriptor2.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("vmClientType").SetPriority("XD_Sessions", "Sessions"));
      associationDescriptor2.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("hzClientVersion").SetPriority("XD_Sessions", "Sessions"));
      associationDescriptor2.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("vmBroker").SetPriority("XD_Sessions", "Sessions"));
      associationDescriptor2.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("hzPoolName").SetPriority("XD_Sessions", "Sessions"));
      associationDescriptor2.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("hzPoolDisplayName").SetPriority("XD_Sessions", "Sessions"));
      associationDescriptor2.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("hzSecurityGatewayIPAddress").SetPriority("XD_Sessions", "Sessions"));
      associationDescriptor2.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("hzSecurityGatewayName").SetPriority("XD_Sessions", "Sessions"));
      associationDescriptor2.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("hzSessionStartTime").SetPriority("XD_Sessions", "Sessions"));
      associationDescriptor2.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("hzSessionType").SetPriority("XD_Sessions", "Sessions"));
      associationDescriptor2.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("sSessionName").SetPriority("XD_Sessions", "Sessions"));
      associationDescriptor2.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("UserFullName").SetPriority("XD_Sessions", "Sessions"));
      associationDescriptor2.CustomFeedOptions.Add(new CustomizedFieldFeedOptions("xdProtocol").SetPriority("XD_Sessions", "Sessions"));
      schema.AddNamedAssoication(associationDescriptor2);
      NamedAssociationDescriptor associationDescriptor3 = new NamedAssociationDescriptor("AccountsView");
      associationDescriptor3.Memebers.Add(new NamedAssociationMemeber("Accounts", 0, ""));
      associationDescriptor3.Memebers.Add(new NamedAssociationMemeber("XD_Users", 1, ""));
      associationDescriptor3.Links.Add(new NamedAssoicationJoinDescriptor("Accounts", "AccountSid", "XD_Users", "AccountSid", 0));
      // AccountsView and HostsView set IsLocalAssociation; ComputerView and SessionsView leave it
      // at its default.
      associationDescriptor3.IsLocalAssociation = true;
      schema.AddNamedAssoication(associationDescriptor3);
      NamedAssociationDescriptor associationDescriptor4 = new NamedAssociationDescriptor("HostsView");
      associationDescriptor4.Memebers.Add(new NamedAssociationMemeber("Hosts", 0, "hFolderPath"));
      associationDescriptor4.Memebers.Add(new NamedAssociationMemeber("ClusteredHosts", 1, ""));
      associationDescriptor4.Links.Add(new NamedAssoicationJoinDescriptor("Hosts", "ClusterWiseID", "ClusteredHosts", "ClusterWiseID", 0));
      associationDescriptor4.IsLocalAssociation = true;
      schema.AddNamedAssoication(associationDescriptor4);
    }

    /// <summary>
    /// For every registered association, first extends DefaultCounters with an empty collection
    /// keyed by the association name. Then it builds one view table per association: it clones the
    /// base member's table under the association name, copies its fields, and appends fields from
    /// the other members in position order. Next it adds the owner-deleted and association virtual
    /// fields, registers the table in Schema, and stores the view's virtual fields on the
    /// descriptor.
    /// </summary>
    private void BuildAssociationTables()
    {
      try
      {
        List<NamedAssociationDescriptor> namedAssoications = ZalriVioSchemaFactory.Schema.GetNamedAssoications();
        Dictionary<string, CounterDescriptorCollection> dictionary = new Dictionary<string, CounterDescriptorCollection>();
        // ReadOnlyDictionary cannot be changed, so the existing entries are copied into a new
        // dictionary that then replaces the static field. If an association name matches an
        // existing key, that key's collection is replaced by an empty one.
        foreach (string key in ConsoleSchemaFactory.DefaultCounters.Keys)
          dictionary[key] = ConsoleSchemaFactory.DefaultCounters[key];
        foreach (NamedAssociationDescriptor associationDescriptor in namedAssoications)
          dictionary[associationDescriptor.Name] = new CounterDescriptorCollection();
        ConsoleSchemaFactory.DefaultCounters = new ReadOnlyDictionary<string, CounterDescriptorCollection>(dictionary);
        foreach (NamedAssociationDescriptor associationDescriptor in namedAssoications)
        {
          // After sorting, index 0 is the member with the lowest Position, whatever order the
          // members were added in. List.Sort is not stable, so two members with equal positions
          // have no fixed order.
          associationDescriptor.Memebers.Sort((Comparison<NamedAssociationMemeber>) ((o, t) => o.Position.CompareTo(t.Position)));
          // The base is the first member after sorting. An association with no members cannot be
          // built and fails at this point.
          NamedAssociationMemeber memeber = associationDescriptor.Memebers[0];
          ZalriVioTableSchema zalriVioTableSchema1 = ZalriVioSchemaFactory.Schema[memeber.Table];
          ZalriVioTableSchema zalriVioTableSchema2 = zalriVioTableSchema1.Clone(associationDescriptor.Name);
          // The base table's fields are copied without a name check. Each copy is made by
          // CreateAuxiliaryField under the view's name, so the copy belongs to the view table
          // rather than the source.
          foreach (ZalriVioFieldDescriptor field in zalriVioTableSchema1.GetFields())
            zalriVioTableSchema2.Add(this.CreateAuxiliaryField(zalriVioTableSchema2.Name, field));
          // Starting at index 1 skips the base member, whose fields were already copied above.
          for (int index = 1; index < associationDescriptor.Memebers.Count; ++index)
          {
            foreach (ZalriVioFieldDescriptor field in ZalriVioSchemaFactory.Schema[associationDescriptor.Memebers[index].Table].GetFields())
            {
              // The first descriptor for a name wins. In ComputerView, a field name found both in
              // Computers and in VMs keeps the Computers version. A name shared by VMs (position
              // 1) and AwsWorkspace (position 9) keeps the VMs version.
              if (!zalriVioTableSchema2.Contains(field.Name))
                zalriVioTableSchema2.Add(this.CreateAuxiliaryField(zalriVioTableSchema2.Name, field));
            }
          }
          // These two helpers run after all member fields are copied, so their virtual fields are
          // part of the final GetFields scan below.
          this.AddOwnerDeletedFields(zalriVioTableSchema2);
          this.AddAssociationFields(zalriVioTableSchema2);
          ZalriVioSchemaFactory.Schema.Add(zalriVioTableSchema2);
          // The list holds the four virtual fields added by the two helpers, plus any copied field
          // whose descriptor reports IsVirtual.
          associationDescriptor.AssociationLevelVirtualFields = zalriVioTableSchema2.GetFields().Where<ZalriVioFieldDescriptor>((Func<ZalriVioFieldDescriptor, bool>) (s => s.IsVirtual)).ToList<ZalriVioFieldDescriptor>();
        }
      }
      catch (Exception ex)
      {
        // Any failure, such as a member table that is not in Schema, is passed on to the caller.
        throw ex;
      }
    }

    /// <summary>
    /// Adds ownerDeletedTimestamp (DateTime) and ownerDeletedElapsed (int) as internal virtual
    /// fields with the customRule role and DBIgnore set. Their values come from getters, not from
    /// stored columns.
    /// </summary>
    private void AddOwnerDeletedFields(ZalriVioTableSchema table)
    {
      ZalriVioFieldDescriptor fieldDescriptor1 = new ZalriVioFieldDescriptor();
      fieldDescriptor1.Name = "ownerDeletedTimestamp";
      fieldDescriptor1.TableName = table.Name;
      fieldDescriptor1.ColumnType = typeof (DateTime);
      fieldDescriptor1.Description = "";
      fieldDescriptor1.SchemaRole = SchemaRole.customRule;
      fieldDescriptor1.InternalProperty = true;
      fieldDescriptor1.DBIgnore = true;
      fieldDescriptor1.IsVirtual = true;
      table.Add(fieldDescriptor1);
      ZalriVioFieldDescriptor fieldDescriptor2 = new ZalriVioFieldDescriptor();
      fieldDescriptor2.Name = "ownerDeletedElapsed";
      fieldDescriptor2.TableName = table.Name;
      fieldDescriptor2.ColumnType = typeof (int);
      fieldDescriptor2.Description = "";
      fieldDescriptor2.SchemaRole = SchemaRole.customRule;
      fieldDescriptor2.InternalProperty = true;
      fieldDescriptor2.DBIgnore = true;
      fieldDescriptor2.IsVirtual = true;
      table.Add(fieldDescriptor2);
      // Each getter is registered under the table name and the exact field name added above, so
      // the two strings must stay matched. One OwnerDeletedTimeGetterBuilder is created in
      // Timestamp mode and one in Elapsed mode.
      this.AddPropertyGetter(table.Name, "ownerDeletedTimestamp", (IPropertyGetterBuilder) new OwnerDeletedTimeGetterBuilder(OwnerDeletedTimeGetterBuilder.GetterOptions.Timestamp));
      this.AddPropertyGetter(table.Name, "ownerDeletedElapsed", (IPropertyGetterBuilder) new OwnerDeletedTimeGetterBuilder(OwnerDeletedTimeGetterBuilder.GetterOptions.Elapsed));
    }

    /// <summary>
    /// Adds two internal, virtual, DBIgnore string fields, AssociationFolderPaths and
    /// AssociationNodes, each with a Header equal to its name. Unlike the owner-deleted fields,
    /// they set no SchemaRole or Description.
    /// </summary>
    private void AddAssociationFields(ZalriVioTableSchema table)
    {
      table.Add(new ZalriVioFieldDescriptor()
      {
        Name = "AssociationFolderPaths",
        TableName = table.Name,
        Header = "AssociationFolderPaths",
        ColumnType = typeof (string),
        InternalProperty = true,
        DBIgnore = true,
        IsVirtual = true
      });
      table.Add(new ZalriVioFieldDescriptor()
      {
        Name = "AssociationNodes",
        TableName = table.Name,
        Header = "AssociationNodes",
        ColumnType = typeof (string),
        InternalProperty = true,
        DBIgnore = true,
        IsVirtual = true
      });
      // As with the owner-deleted getters, each getter is keyed by the field name added above, so
      // renaming a field means renaming its getter key too.
      this.AddPropertyGetter(table.Name, "AssociationFolderPaths", (IPropertyGetterBuilder) new AssociationFolderGetterBuilder());
      this.AddPropertyGetter(table.Name, "AssociationNodes", (IPropertyGetterBuilder) new AssociationNodesGetterBuilder());
    }

    /// <summary>
    /// Registers a single top descriptor built from "Processes" and "TopProcessesView", with three
    /// metric names that are each given the value 5. BuildTopTables later reads its SourceTable and
    /// TargetTable.
    /// </summary>
    private void RegisterTopDescriptors()
    {
      ZalriVioSchema schema = ZalriVioSchemaFactory.Schema;
      TopDescriptor descriptor = new TopDescriptor("Processes", "TopProcessesView");
      descriptor.Metrics.Add("CPU_Usage", 5);
      descriptor.Metrics.Add("WorkingSetSize", 5);
      descriptor.Metrics.Add("ProcessIOKBs", 5);
      schema.AddTopDescriptors(descriptor);
    }

    /// <summary>
    /// Creates one table per top descriptor by cloning its source table under the target name, with
    /// every field passed through CreateAuxiliaryField. DefaultCounters is rebuilt the same way as for the
    /// association views, with an empty collection for each target table.
    /// </summary>
    private void BuildTopTables()
    {
      try
      {
        // The descriptors come back keyed by string, and only their Values are used below.
        Dictionary<string, TopDescriptor> descriptors = ZalriVioSchemaFactory.Schema.GetTopDescriptors();
        Dictionary<string, CounterDescriptorCollection> dictionary = new Dictionary<string, CounterDescriptorCollection>();
        foreach (string key in ConsoleSchemaFactory.DefaultCounters.Keys)
          dictionary[key] = ConsoleSchemaFactory.DefaultCounters[key];
        foreach (TopDescriptor topDescriptor in descriptors.Values)
          dictionary[topDescriptor.TargetTable] = new CounterDescriptorCollection();
        // Existing keys are copied first. So if BuildAssociationTables has already run, its
        // per-association entries survive this replacement, while a target table name that matches
        // an existing key gets a fresh empty collection.
        ConsoleSchemaFactory.DefaultCounters = new ReadOnlyDictionary<string, CounterDescriptorCollection>(dictionary);
        foreach (TopDescriptor topDescriptor in descriptors.Values)
        {
          // The source table has to be in Schema already. Unlike the association views, no
          // owner-deleted or association virtual fields are added here, and no member merge
          // happens.
          ZalriVioTableSchema zalriVioTableSchema1 = ZalriVioSchemaFactory.Schema[topDescriptor.SourceTable];
          ZalriVioTableSchema zalriVioTableSchema2 = zalriVioTableSchema1.Clone(topDescriptor.TargetTable);
          foreach (ZalriVioFieldDescriptor field in zalriVioTableSchema1.GetFields())
            zalriVioTableSchema2.Add(this.CreateAuxiliaryField(zalriVioTableSchema2.Name, field));
          // Each target table is added as soon as it is built. A failure on a later descriptor
          // therefore leaves the tables added before it in Schema.
          ZalriVioSchemaFactory.Schema.Add(zalriVioTableSchema2);
        }
      }
      catch (Exception ex)
      {
        // Any exception, such as a missing source table, reaches the caller after DefaultCounters
        // has already been replaced.
        throw ex;
      }
    }
  }
}
