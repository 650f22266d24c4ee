using System;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Double-click arguments for drill-down: Cell is the target and FromCell describes the clicked
    /// table and column.
    /// </summary>
    public class RecordDoubleClickDrillDownEventArgs : RecordDoubleClickEventArgs
    {
        private Config.DrillDownToCell _cell;
        private Config.DrillDownCell _rowFirstCell;

        public RecordDoubleClickDrillDownEventArgs(paRecord oRecord, string columnName, bool isMetricCell, DrillDownToCell cell) : base(oRecord, columnName, isMetricCell)
        {
            this.Cell = cell;
            // oRecord must not be null here, since its EntityName fills the source table names.
            this.FromCell = new DrillDownCell()
            {
                TableName = oRecord.EntityName,
                TableNameDisplay = ZalriVioSchema.TableNameToTableDisplayName(oRecord.EntityName),
                ColumnOrPreset = columnName
            };
        }

        public DrillDownToCell Cell
        {
            get { return _cell; }
            set { _cell = value; }
        }

        public DrillDownCell FromCell
        {
            get { return _rowFirstCell; }
            set { _rowFirstCell = value; }
        }
    }

    public class RecordDoubleClickEventArgs : EventArgs
    {
        private paRecord m_oRecord;
        private string m_ColumnName;

        private bool m_IsStressed;
        private bool m_IsMetricCell;

        public RecordDoubleClickEventArgs(paRecord oRecord, string columnName, bool isMetricCell, bool isStressed = false)
        {
            this.oRecord = oRecord;
            this.ColumnName = columnName;
            this.IsStressed = isStressed;
            this.IsMetricCell = isMetricCell;
        }

        public paRecord oRecord
        {
            get => this.m_oRecord;
            set => this.m_oRecord = value;
        }

        public string ColumnName
        {
            get => this.m_ColumnName;
            set => this.m_ColumnName = value;
        }

        /// <summary>
        /// Only RGNMBR entity records count as machines; a null record is not one.
        /// </summary>
        public bool IsMachineRecord => oRecord != null && oRecord.EntityType == CalnoRixBoxEntityType.RGNMBR;

        public bool IsDisconnectedMachine
        {
            get
            {
                if (!IsMachineRecord)
                {
                    return false;
                }

                paMachineRecord machine = this.oRecord as paMachineRecord;
                // A state left at the enum default counts as disconnected, the same as
                // Unavailable; this assumes RGNMBR records are paMachineRecord, because a failed
                // cast leaves machine null and throws.
                return machine.eState == default(eClientState) || machine.eState == eClientState.Unavailable;
            }
        }

        public bool IsStressed
        {
            get => this.m_IsStressed;
            private set => this.m_IsStressed = value;
        }

        public bool IsMetricCell
        {
            get => this.m_IsMetricCell;
            private set => this.m_IsMetricCell = value;
        }
    }

    public class RecordCellClickEventArgs : EventArgs
    {
        private paRecord m_oRecord;
        private string m_ColumnName;

        public RecordCellClickEventArgs(paRecord oRecord, string columnName)
        {
            this.oRecord = oRecord;
            this.ColumnName = columnName;
        }

        public paRecord oRecord
        {
            get => m_oRecord;
            set => m_oRecord = value;
        }

        public string ColumnName
        {
            get => m_ColumnName;
            set => m_ColumnName = value;
        }

        public bool IsMachineRecord => oRecord != null && oRecord.EntityType == CalnoRixBoxEntityType.RGNMBR;

        public bool IsDisconnectedMachine
        {
            get
            {
                if (!IsMachineRecord)
                {
                    return false;
                }

                paMachineRecord machine = this.oRecord as paMachineRecord;
                // Same rule as in RecordDoubleClickEventArgs: the default state or Unavailable
                // counts as disconnected, and the cast to paMachineRecord must succeed.
                return machine.eState == default(eClientState) || machine.eState == eClientState.Unavailable;
            }
        }
    }

    public class ViewModelBindCompletedEventArgs : EventArgs
    {
        public ViewModelBindCompletedEventArgs()
        {

        }
    }
}
