/*
 * Carries the inputs needed to create a record: schema record data, an information source id, a
 * service provider and a private-cloud flag. TableName, RecordId and CreationProperties on the
 * base class read straight from Data, so Data must be set before any of them is used.
 * CloneRecordParameters fills these values from an existing paRecord. The repository subclass also
 * captures the folder tree, the typed tree item and the source record. The machine and folder
 * subclasses fix the tree item type, and the folder variant also fixes the table name.
 */
using System;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client.Records.DB
{
    public class RecordCreationParams
    {
        CalnoRix.ZalriVio.Schema.ZalriVioRecordData m_data;
        Guid m_informationSourceId;
        IServiceProvider m_provider;
        bool m_isPrivateCloud;

        public RecordCreationParams()
        {
        }

        public RecordCreationParams(CalnoRix.ZalriVio.Schema.ZalriVioRecordData data)
        {
            UpdateFromRecordData(data);
        }

        public void UpdateFromRecordData(CalnoRix.ZalriVio.Schema.ZalriVioRecordData data)
        {
            Data = data;
        }

        public CalnoRix.ZalriVio.Schema.ZalriVioRecordData Data
        {
            get
            {
                return m_data;
            }
            set
            {
                m_data = value;
            }
        }

        /// <summary>
        /// Reads through Data, so it throws NullReferenceException if Data was never set, as after
        /// the parameterless constructor.
        /// </summary>
        public CalnoRix.ZalriVio.Schema.Properties.PropertyUpdateCollection CreationProperties
        {
            get
            {
                return Data.Properties;
            }
        }

        public Guid InformationSourceId
        {
            get
            {
                return m_informationSourceId;
            }
            set
            {
                m_informationSourceId = value;
            }
        }

        public IServiceProvider ServiceProvider
        {
            get
            {
                return m_provider;
            }
            set
            {
                m_provider = value;
            }
        }

        public bool IsPrivateCloud
        {
            get
            {
                return m_isPrivateCloud;
            }
            set
            {
                m_isPrivateCloud = value;
            }
        }


        public virtual string TableName { get { return Data.TableName; } }
        public virtual string RecordId { get { return Data.RecordId; } }

        /// <summary>
        /// Replaces Data with the record's data, then writes the record's EntityName and ID onto
        /// that object so that TableName and RecordId report the source record.
        /// </summary>
        public virtual void CloneRecordParameters(paRecord record)
        {
            Data = record.GetRecordData();
            Data.TableName = record.EntityName;
            Data.RecordId = record.ID;
            InformationSourceId = record.GetInformationSourceId();
        }
    }

    public class RepositoryRecordCreationParam<T> : RecordCreationParams, IRepositoryRecordCreationParam where T: cuTreeItem
    {
        T m_treeItem;
        paFolderTree m_folderTree;
        internal paRepositoryRecord repositoryRecord;

        public RepositoryRecordCreationParam()
        {
        }

        public T TreeItem
        {
            get
            {
                return m_treeItem;
            }
            set
            {
                m_treeItem = value;
            }
        }

        public paFolderTree FolderTree
        {
            get
            {
                return m_folderTree;
            }
            set
            {
                m_folderTree = value;
            }
        }

        /// <summary>
        /// Returns this same object typed as the base class, giving callers that hold the
        /// repository parameter access to the record fields.
        /// </summary>
        public RecordCreationParams CreationParam
        {
            get
            {
                return this;
            }
        }


        cuTreeItem IRepositoryRecordCreationParam.TreeItem
        {
            get
            {
                return TreeItem;
            }
            set
            {
                // The cast throws InvalidCastException when the value is a cuTreeItem of a type
                // other than T.
                TreeItem = (T)value;
            }
        }

        public override void CloneRecordParameters(paRecord record)
        {
            base.CloneRecordParameters(record);
            // The record must be a paRepositoryRecord, because the as-cast yields null otherwise
            // and the next line would then throw.
            var repRecord = record as paRepositoryRecord;
            FolderTree = repRecord.Tree;
            // Throws InvalidCastException if the record's tree item configuration is not a T.
            TreeItem = (T)repRecord.TreeItemConfiguration;
            repositoryRecord = repRecord;
        }

    }

    public class MachineRecordCreationParams : RepositoryRecordCreationParam<cuComputerTreeItem>
    {
        global::ZalriVio.Common.Enums.ComputerType m_computerType;

        public MachineRecordCreationParams()
        {
        }

        public global::ZalriVio.Common.Enums.ComputerType ComputerType
        {
            get
            {
                return m_computerType;
            }
            set
            {
                m_computerType = value;
            }
        }
    }

    public class FolderRecordCreationParams : RepositoryRecordCreationParam<cuFolderTreeItem>
    {
        public FolderRecordCreationParams()
        {
        }

        /// <summary>
        /// Does not consult Data.TableName, so folder params report "Folders" even after
        /// CloneRecordParameters has stamped a different name.
        /// </summary>
        public override string TableName
        {
            get
            {
                return "Folders";
            }
        }
    }
}
