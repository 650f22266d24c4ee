/*
 * Defines parameter objects that carry the context needed to create each kind of record, such as
 * the owning machine, connection, parent folder or association. Most classes build on
 * RecordCreationParams, either directly or through MachineResourceCreationParam,
 * XDResourceCreationParam, HypervisorResourceCreationParam, ProcessAggregationCreationParams or
 * FolderRecordCreationParams, and add typed properties. Every override of CloneRecordParameters
 * first calls the base version and then copies its own fields from an existing record, which it
 * casts to the record type it expects. Some classes override TableName with a fixed name, and the
 * rest inherit it.
 */
using System;
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.Records.DB
{
    /// <summary>
    /// Remote Desktop Protocol (RDP) Record Creation Parameters
    /// </summary>
    public class RDPRecordCreationParams : RepositoryRecordCreationParam<cuRDPConnectionTreeItem>
    {
        public RDPRecordCreationParams()
        {

        }
    }
    /// <summary>
    /// Base for parameters of records that belong to one machine. Each subclass inherits Machine
    /// and the cloning that fills it, so subclasses without their own override still get the
    /// machine copied.
    /// </summary>
    public class MachineResourceCreationParam : RecordCreationParams
    {
        public MachineResourceCreationParam()
        {
        }

        public paMachineRecord Machine { get; set; }

        /// <summary>
        /// Carried alongside Machine but never set by cloning, so callers that need it must assign
        /// it themselves.
        /// </summary>
        public ComputerType ComputerType { get; set; }
        /// <summary>
        /// Requires a paMachineResourceRecord. The direct cast throws InvalidCastException for any
        /// other record type, before the machine is read from oMachine.
        /// </summary>
        public override void CloneRecordParameters(paRecord record)
        {
            base.CloneRecordParameters(record);

            Machine = ((paMachineResourceRecord)record).oMachine;
        }
    }

    public class SessionRecordCreationParams : MachineResourceCreationParam
    {
       public SessionRecordCreationParams()
        {

        }
    }
    /// <summary>
    /// Process parameters add the session, account and executable on top of the machine inherited
    /// from MachineResourceCreationParam.
    /// </summary>
    public class ProcessRecordCreationParams : MachineResourceCreationParam
    {
        public ProcessRecordCreationParams()
        {

        }
        public paSessionRecord Session { get; set; }
        public Guid AccountId { get; set; }
        public Guid ExecutableId { get; set; }
        /// <summary>
        /// The base call runs the machine cloning first, so the record must be a
        /// paMachineResourceRecord and also a paProcessRecord. Session is not copied here and keeps
        /// whatever value it already had.
        /// </summary>
        public override void CloneRecordParameters(paRecord record)
        {
            base.CloneRecordParameters(record);

            var process = record as paProcessRecord;

            this.AccountId = process.AccountId;
            // The executable id is taken from the record's ExecutionId property.
            this.ExecutableId = process.ExecutionId;
        }
    }
    public class FsLogixDiskRecordCreationParams : MachineResourceCreationParam
    {
        public FsLogixDiskRecordCreationParams()
        {

        }
    }
    public class ServiceRecordCreationParams : MachineResourceCreationParam
    {
        
        public ServiceRecordCreationParams()
        {

        }

    }
    public class LogicalDiskRecordCreationParams : MachineResourceCreationParam
    {
        public LogicalDiskRecordCreationParams()
        {

        }
    }
    public class NetworkDrivesRecordCreationParams : MachineResourceCreationParam
    {
        public NetworkDrivesRecordCreationParams()
        {

        }
    }
    public class CitrixLicenseCreationParams : MachineResourceCreationParam
    {
        public CitrixLicenseCreationParams()
        {

        }
    }
    public class BrowserURLRecordCreationParams : MachineResourceCreationParam
    {
        public BrowserURLRecordCreationParams()
        {

        }
    }
    /// <summary>
    /// Derives directly from RecordCreationParams, so it has no Machine property and no cloning of
    /// its own.
    /// </summary>
    public class MonitorRecordCreationParams : RecordCreationParams
    {
        public MonitorRecordCreationParams()
        {

        }

        public override string TableName => "MonitorMetrics";
    }

    /// <summary>
    /// Record Creation Parameteres for Aggregations of Application Process records
    /// </summary>
    public class ProcessAggregationCreationParams : RecordCreationParams
    {
        /// <summary>
        /// Security identifier of the account that owns the aggregated processes / service
        /// </summary>
        public string sAccountSid { get; set; }
        
        /// <summary>
        /// Example process record that can alter its creation enviornment
        /// e.g. pnc.exe and pnc.exe*32 must be of different colors
        /// </summary>
        public paProcessRecord Process { get; set; }

        /// <summary>
        /// Filled from any record by CloneRecordParameters, not only from process records.
        /// </summary>
        public ISecurableRecord SecurableRecord { get; set; }

        /// <summary>
        /// Accepts any paRecord. SecurableRecord is always copied, but sAccountSid is copied only
        /// when the record is a paProcessRecord and otherwise keeps its previous value. Process is
        /// never set here.
        /// </summary>
        public override void CloneRecordParameters(paRecord record)
        {
            base.CloneRecordParameters(record);

            this.SecurableRecord = record.SecurableRecord;
            var process = record as paProcessRecord;
            if (process != null)
            {
                // If the process has no oData, the null-conditional access stores null as the
                // account SID.
                this.sAccountSid = process?.oData?.sAccountSid;
            }
        }
    }

    /// <summary>
    /// Executable record creation for collapsed Executable+Account processes
    /// </summary>
    public class ExecutableRecordCreationParams : ProcessAggregationCreationParams
    {
        public ExecutableRecordCreationParams()
        {

        }
    }

    /// <summary>
    /// Account record creation for collapsed Executable+Account processes
    /// </summary>
    public class AccountRecordCreationParams : ProcessAggregationCreationParams
    {
        public AccountRecordCreationParams()
        {

        }
    }
    /// <summary>
    /// Folder parameters for XenDesktop resources. The folder cloning runs first, and then the site
    /// connection is taken from the record.
    /// </summary>
    public class XDResourceFolderCreationParam : FolderRecordCreationParams
    {
        public XDResourceFolderCreationParam()
        {

        }

        public CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDSiteConnection Connection { get; set; }

        public override void CloneRecordParameters(paRecord record)
        {
            base.CloneRecordParameters(record);

            // The record must be a paXDResourceRecord. For any other type, as gives null and
            // reading Connection then throws NullReferenceException.
            Client.Records.XenDesktop.paXDResourceRecord resource = record as Client.Records.XenDesktop.paXDResourceRecord;
            this.Connection = resource.Connection;
        }
    }

    /// <summary>
    /// Has no CloneRecordParameters override, so AzureContainer and Connection are filled only by
    /// whoever builds the object.
    /// </summary>
    public class AzureFolderCreationParam : FolderRecordCreationParams
    {
        public AzureFolderCreationParam()
        {

        }

        public paFolderRecord AzureContainer { get; set; }

        public CalnoRix.ZalriVio.Client.Records.Azure.paAzureConnection Connection { get; set; }
    }

    public class AzureResourceCreationParam : RecordCreationParams
    {
        public AzureResourceCreationParam()
        {

        }

        public CalnoRix.ZalriVio.Client.Records.Azure.paAzureConnection Connection { get; set; }
    }

    public class AvdRemoteAppCreationParams : AzureResourceCreationParam
    {
        public AvdRemoteAppCreationParams()
        {

        }
        /// <summary>
        /// Reports the same ProcessGroups table as XDPublishedAppsRecordCreationParam.
        /// </summary>
        public override string TableName => "ProcessGroups";
    }

    public class AwsResourceCreationParam : RecordCreationParams
    {
        public AwsResourceCreationParam()
        {

        }

        public CalnoRix.ZalriVio.Client.Records.AWS.paAwsContainer AwsParent { get; set; }

        public CalnoRix.ZalriVio.Client.Records.AWS.paAwsConnection Connection { get; set; }

        /// <summary>
        /// Only Connection is copied from the record, and AwsParent keeps its previous value. The
        /// record must be a paAwsComputerResourceRecord, because the as cast gives null for other
        /// types.
        /// </summary>
        public override void CloneRecordParameters(paRecord record)
        {
            base.CloneRecordParameters(record);

            Client.Records.AWS.paAwsComputerResourceRecord resource = record as Client.Records.AWS.paAwsComputerResourceRecord;
            this.Connection = resource.Connection;
        }
    }
        
    /// <summary>
    /// Holds the same two properties as AwsResourceCreationParam but does not derive from it, and
    /// its cloning expects a paAwsWorkspaceRecord.
    /// </summary>
    public class AwsWorkspaceCreationParam : RecordCreationParams
    {
        public AwsWorkspaceCreationParam()
        {

        }

        public CalnoRix.ZalriVio.Client.Records.AWS.paAwsContainer AwsParent { get; set; }
        public CalnoRix.ZalriVio.Client.Records.AWS.paAwsConnection Connection { get; set; }

        public override void CloneRecordParameters(paRecord record)
        {
            base.CloneRecordParameters(record);

            Client.Records.AWS.paAwsWorkspaceRecord resource = record as Client.Records.AWS.paAwsWorkspaceRecord;
            this.Connection = resource.Connection;
        }
    }

    /// <summary>
    /// Base Record Creation Parameters for XenDesktop data
    /// </summary>
    public class XDResourceCreationParam : RecordCreationParams
    {
        public XDResourceCreationParam()
        {

        }

        public CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDSiteConnection Connection { get; set; }

        /// <summary>
        /// Shared by every XD subclass below, none of which overrides it. Cloning any of them
        /// therefore copies only the site connection and requires a paXDResourceRecord.
        /// </summary>
        public override void CloneRecordParameters(paRecord record)
        {
            base.CloneRecordParameters(record);

            Client.Records.XenDesktop.paXDResourceRecord resource = record as Client.Records.XenDesktop.paXDResourceRecord;
            this.Connection = resource.Connection;
        }
    }

    public class XDVDARecordCreationParam : XDResourceCreationParam
    {
        public XDVDARecordCreationParam()
        { }
    }

    public class XDSessionRecordCreationParam : XDResourceCreationParam
    {
        public XDSessionRecordCreationParam()
        { }
    }

    public class XDBrokerRecordCreationParam : XDResourceCreationParam
    {
        public XDBrokerRecordCreationParam() { }
    }

    public class XDUserRecordCreationParam : XDResourceCreationParam
    {
        public XDUserRecordCreationParam() { }
    }

    public class XDSiteUserRecordCreationParam : XDResourceCreationParam
    {
        public XDSiteUserRecordCreationParam() { }
    }

    public class XDPublishedAppsInstance : XDResourceCreationParam
    {
        public XDPublishedAppsInstance() { }
    }
    public class XDPublishedAppsRecordCreationParam : XDResourceCreationParam
    {
        public XDPublishedAppsRecordCreationParam()
        {

        }

        /// <summary>
        /// Reports the ProcessGroups table, the same one as AvdRemoteAppCreationParams.
        /// </summary>
        public override string TableName => "ProcessGroups";
    }
    /// <summary>
    /// Machine-based parameters that also carry a parent folder and a list of folder paths. Neither
    /// of these is copied by the inherited cloning, which fills only Machine.
    /// </summary>
    public class ConnectionFailureLogRecordCreationParam : MachineResourceCreationParam
    {
        public ConnectionFailureLogRecordCreationParam()
        {

        }

        public override string TableName => "CitrixConnectionFailureLog";
        public paFolderRecord ParentFolder { get; set; }

        /// <summary>
        /// Not initialised here, so it stays null until a caller assigns a list.
        /// </summary>
        public List<string> FolderPaths { get; set; }
    }
    public class RegistrationFailureEventRecordCreationParam : RecordCreationParams
    {
        public RegistrationFailureEventRecordCreationParam() { }

        /// <summary>
        /// Uses a different table from GlobalRegistrationFailureEventRecordCreationParam, although
        /// the two classes hold the same property.
        /// </summary>
        public override string TableName => "RegistrationFailureEvents";
        public paFolderRecord ParentFolder { get; set; }
    }
    public class GlobalRegistrationFailureEventRecordCreationParam : RecordCreationParams
    {
        public GlobalRegistrationFailureEventRecordCreationParam() { }

        public override string TableName => "GlobalRegistrationFailureEvents";
        public paFolderRecord ParentFolder { get; set; }
    }
    public class RegistrationFailureIncidentRecordCreationParam : RecordCreationParams
    {
        public RegistrationFailureIncidentRecordCreationParam() { }

        public override string TableName => "RegistrationFailureIncidents";
        /// <summary>
        /// Nullable, so an incident can be created without a VDA machine guid.
        /// </summary>
        public Guid? VdaMachineGuid { get; set; }
        public paFolderRecord ParentFolder { get; set; }
    }
    /// <summary>
    /// Same shape as ConnectionFailureLogRecordCreationParam, but reports the
    /// CitrixConnectionAttempts table.
    /// </summary>
    public class CitrixConnectionRecordCreationParam : MachineResourceCreationParam
    {
        public CitrixConnectionRecordCreationParam()
        {

        }

        public override string TableName => "CitrixConnectionAttempts";
        public paFolderRecord ParentFolder { get; set; }

        public List<string> FolderPaths { get; set; }
    }

    public class HypervisorResourceCreationParam : RecordCreationParams
    {
        public HypervisorResourceCreationParam()
        {

        }

        public paHypervisorConnection Connection { get; set; }

        /// <summary>
        /// Not touched by CloneRecordParameters, so it must be set explicitly when needed.
        /// </summary>
        public paRecord HierarchalAssociation { get; set; }

        /// <summary>
        /// The record must be a paHypervisorResourceRecord. The connection is read from its
        /// Hypervisor property, and the same cloning applies to the host and VM subclasses.
        /// </summary>
        public override void CloneRecordParameters(paRecord record)
        {
            base.CloneRecordParameters(record);

            paHypervisorResourceRecord hyperRecord = record as paHypervisorResourceRecord;
            this.Connection = hyperRecord.Hypervisor;
        }
    }

    /// <summary>
    /// Derives directly from RecordCreationParams, not from HypervisorResourceCreationParam, so it
    /// carries no connection.
    /// </summary>
    public class GpuHostCreationParams: RecordCreationParams
    {
        public GpuHostCreationParams()
        {
            
        }
    }
    public class HostRecordCreationParams : HypervisorResourceCreationParam
    {
        public HostRecordCreationParams()
        {

        }
    }

    public class VMRecordCreationParams : HypervisorResourceCreationParam
    {
        public VMRecordCreationParams()
        {

        }
    }

    [Obsolete]
    public class HypervisorFolderRecordCreationParams : RecordCreationParams
    {
        public HypervisorFolderRecordCreationParams()
        {

        }

        /// <summary>
        /// Tree item and folder tree are set only by the creator, because this class has no cloning
        /// override.
        /// </summary>
        public cuHyperFolderTreeItem TreeItem { get; set; }
        public paFolderTree FolderTree { get; set; }
    }
    /// <summary>
    /// Holds its own Machine property instead of deriving from MachineResourceCreationParam, so
    /// cloning does not fill Path or Machine.
    /// </summary>
    public class EventRecordCreationParams : RecordCreationParams
    {
        public EventRecordCreationParams()
        {

        }
        public string Path { get; set; }
        public paMachineRecord Machine { get; set; }
    }

    /// <summary>
    /// Unlike EventRecordCreationParams, this class gets Machine through
    /// MachineResourceCreationParam, so cloning fills it.
    /// </summary>
    public class EventForCorrelationRecordCreationParams : MachineResourceCreationParam
    {
        public EventForCorrelationRecordCreationParams()
        {

        }

        public override string TableName => "EventsForCorrelation";
    }

    public class AssoicationCreationParams : RecordCreationParams
    {
        public paRecord AssoicationOwner { get; set; }

        public NamedAssociationDescriptor Descriptor { get; set; }

        /// <summary>
        /// The record must be an AssociationRecord. Its Owner and AssociationDescriptor become the
        /// owner and descriptor used to create the association.
        /// </summary>
        public override void CloneRecordParameters(paRecord record)
        {
            base.CloneRecordParameters(record);

            CalnoRix.ZalriVio.Client.Records.AssociationRecord association = record as CalnoRix.ZalriVio.Client.Records.AssociationRecord;
            this.AssoicationOwner = association.Owner;
            this.Descriptor = association.AssociationDescriptor;
        }

    }

    public class TopConsumerCreationParams : RecordCreationParams
    {
        public paRecord SubjectRecord { get; set; }

        /// <summary>
        /// The record must be a TopConsumerRecord. Only its SubjectRecord is carried over.
        /// </summary>
        public override void CloneRecordParameters(paRecord record)
        {
            base.CloneRecordParameters(record);

            CalnoRix.ZalriVio.Client.Records.TopConsumers.TopConsumerRecord topCon = record as Client.Records.TopConsumers.TopConsumerRecord;
            this.SubjectRecord = topCon.SubjectRecord;
        }
    }

    /// <summary>
    /// Connection-level NetScaler parameters are folder parameters that report the NetScalers
    /// table.
    /// </summary>
    public class NetScalerConnectionCreationParams : FolderRecordCreationParams
    {
        public override string TableName => "NetScalers";
    }

    public class NetScalerCreationParams : RecordCreationParams
    {
        /// <summary>
        /// Has no cloning override, so Connection is filled only when the object is built.
        /// </summary>
        public CalnoRix.ZalriVio.Client.Records.NetScaler.paNetScalerConnection Connection { get; set; }
    }
    /// <summary>
    /// UAG parameters hold only a parent folder and report the UAGs table.
    /// </summary>
    public class HorizonUagCreationParams : RecordCreationParams
    {
        public override string TableName => "UAGs";

        public paFolderRecord ParentFolder { get; set; }

    }
    public class HorizonUagNicCreationParams : RecordCreationParams
    {
        /// <summary>
        /// Reports a separate table for UAG network interfaces, and keeps the same parent-folder
        /// shape as HorizonUagCreationParams.
        /// </summary>
        public override string TableName => "UAG_NICs";

        public paFolderRecord ParentFolder { get; set; }

    }
}
