/*
 * Declares the contract for a view that manages remote desktop sessions for repository records.
 * Most operations accept either one record or a list of records. It also binds a DataTable as its
 * data source, reports the selected tab item and exposes three events.
 */
using DevComponents.DotNetBar;
using paConsole.UI.WebService.GUI.IncidentsGUI;
using CalnoRix.ZalriVio.Client.Records;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace paConsole.UI.Views.RDP
{
	public interface IRDPControl
	{
		void Connect(paRepositoryRecord oRecord);
		void Disconnect(paRepositoryRecord oRecord);
		void Connect(List<paRepositoryRecord> Records);
		void Disconnect(List<paRepositoryRecord> Records);
		void Reconnect(List<paRepositoryRecord> Records);
		/// <summary>
		/// Callers that leave out isNeedToAddTab pass true.
		/// </summary>
		void ShowRDPControl(paRepositoryRecord oRecord, bool isNeedToAddTab = true);
		void ApplyChanged(paRepositoryRecord oRecord);
		void Remove(List<paRepositoryRecord> Records);
		void SetDataSource(DataTable dataTable);
		void FocusChanged(string path);
		void SelectRecodOnGrid(paRepositoryRecord oRecord);
		TabItem GetSelectedTabItem();
		void OpenInNewTab(List<paRepositoryRecord> Records);
		void OpenInNewWindow(List<paRepositoryRecord> Records);
		/// <summary>
		/// All three events share RDPConnectionChangedEventArgs, so one handler signature fits
		/// each.
		/// </summary>
		event EventHandler<RDPConnectionChangedEventArgs> RDPConnectionChanged;
		event EventHandler<RDPConnectionChangedEventArgs> RDPNeedRefresh;
		event EventHandler<RDPConnectionChangedEventArgs> RefreshConnectionStatus;
	}
}
