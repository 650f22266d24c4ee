/*
 * Carries one management request to event handlers: the action type, the selected SBADescriptor
 * items and a draft-mode flag.
 */
using paConsole.UI.ActionsUIComponents;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Domain;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CalnoRix.ZalriVio.ScriptBasedActions.UI
{
	public class SBAManagementActionEventArgs : EventArgs
	{
		public SBAManagementActionEventArgs(bool isDraft) 
		{
			// Selection starts as an empty list rather than null, so handlers can add to it or
			// iterate it directly.
			this.Selection = new List<SBADescriptor>();
			this.IsDraftMode = isDraft;
		}
		public SBAManagementAction ActionType { get; set; }
		private List<SBADescriptor> _Selection;
		public List<SBADescriptor> Selection
		{
			get { return _Selection; }
			set { _Selection = value; }
		}
		private bool _IsDraftMode;
		public bool IsDraftMode
		{
			get { return _IsDraftMode; }
			set { _IsDraftMode = value; }
		}
	}
}
