/*
 * Shows one incident row in a taller grid with its top-level caption hidden, marked as the upper
 * grid. It either builds the view from scratch or, when the first row's incident type is
 * unchanged, copies the new values into the row it already holds and repaints. Three
 * event-argument types carry an incident, its data row and the info type to event handlers.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Syncfusion.Windows.Forms;
using CalnoRix.ZalriVio.Incidents.Contracts.Info;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Incidents.Contracts;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.IncidentsViewer.IncidentClasses;
using paConsole.UI.IncidentsViewer.IncidentClasses;

namespace paConsole.UI.Incidents
{
    public class ucIncidentsParentGrid : ucIncidentsGrid
    {
        #region Ctor

        public ucIncidentsParentGrid()
        {
            
        }

        #endregion

        #region Methods

        /// <summary>
        /// The upper-grid flag and info type are assigned first, then the base build runs, then a
        /// row height of 40 and a hidden caption are applied on top of its result.
        /// </summary>
        public void InitView(DataTable dt, eIncidentsInfoType infoType, IncidentsTablesRepository tablesRepository)
        {
            this.IsUpperGrid = true;
            this.InfoType = infoType;

            this.InitView(dt, tablesRepository);

            oGrid.TableDescriptor.TableOptions.RecordRowHeight = 40;
            oGrid.TopLevelGroupOptions.ShowCaption = false;
        }

        public void UpdateExistTable(DataTable dt, eIncidentsInfoType infoType, IncidentsTablesRepository tablesRepository)
        {
            this.IsUpperGrid = true;
            this.InfoType = infoType;

            // The view is rebuilt from scratch whenever no table is held yet.
            if (this.dataTable == null || infoType != InfoType)
            {
                this.InitView(dt, tablesRepository);
            }
            else
            {
                // Only row 0 of each table is compared, so both tables need at least one row and
                // an IncidentType column, or the indexing throws.
                eIncidentType newRowIncidentType = (eIncidentType)dt.Rows[0]["IncidentType"];
                eIncidentType oldRowIncidentType = (eIncidentType)this.dataTable.Rows[0]["IncidentType"];
                if (newRowIncidentType != oldRowIncidentType)
                {
                    this.InitView(dt, tablesRepository);
                }
                else
                {
                    // Columns are taken from the held table, so dt must contain each of those
                    // names, and any extra columns in dt are ignored. BeginEdit and EndEdit wrap
                    // the copy so the row takes all the values as one edit.
                    dataTable.Rows[0].BeginEdit();
                    foreach (DataColumn dataColumn in dataTable.Columns)
                    {
                        dataTable.Rows[0][dataColumn.ColumnName] = dt.Rows[0][dataColumn.ColumnName];
                    }
                    dataTable.Rows[0].EndEdit();
                    // This repaints the copied values without rebuilding the layout.
                    oGrid.Refresh();
                }
            }
            // This is applied after both paths, so a rebuild and an in-place update end with the
            // same row height and hidden caption.
            oGrid.TableDescriptor.TableOptions.RecordRowHeight = 40;
            oGrid.TopLevelGroupOptions.ShowCaption = false;
        }

        #endregion
    }

    /// <summary>
    /// Both properties have public setters, so a handler can fill in the upper incident.
    /// </summary>
    public class GetUpperGridRowEventArgs : EventArgs
    {
        private IncidentGroupBase _upperIncident;

        public GetUpperGridRowEventArgs()
        {
        }

        public eIncidentsInfoType InfoType { get; set; }
        public IncidentGroupBase upperIncident { get { return this._upperIncident; } set { this._upperIncident = value; } }
    }

    /// <summary>
    /// The incident and row are fixed at construction through private setters; only InfoType can
    /// change afterwards.
    /// </summary>
    public class IncidentRowClickedEventArgs : EventArgs
    {
        private DataRow _oRow;
        private IncidentBase _incident;

        public IncidentRowClickedEventArgs(IncidentBase incident, DataRow row)
        {
            this.IncidentObject = incident;
            this.oRow = row;
        }
        public eIncidentsInfoType InfoType { get; set; }
        public DataRow oRow { get { return this._oRow; } private set { this._oRow = value; } }
        public IncidentBase IncidentObject { get { return this._incident; } private set { this._incident = value; } }
    }
    
    /// <summary>
    /// All properties are publicly settable, so a handler can write the incident it resolves for
    /// the row back into the args.
    /// </summary>
    public class GetIncidentFromRowEventArgs : EventArgs
    {
        private DataRow _oRow;
        private IncidentBase _incident;

        public GetIncidentFromRowEventArgs()
        {
        }

        public DataRow row { get { return this._oRow; } set { this._oRow = value; } }
        public eIncidentsInfoType viewType { get; set; }
        public IncidentBase incident { get { return this._incident; } set { this._incident = value; } }
    }
}
