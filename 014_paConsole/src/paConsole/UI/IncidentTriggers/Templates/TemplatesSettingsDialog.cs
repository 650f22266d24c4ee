/*
 * A Windows Forms dialog that lists e-mail templates in a grid and lets the user add, duplicate,
 * edit and remove the non-default ones, then saves them through the engine's EmailTemplateManager
 * when OK is pressed. Init must run before the dialog is shown: it resolves the engine, binds the
 * sortable list to the grid, loads default and then user templates, and subscribes to
 * ConfigurationUpdate. The grid edits only the bound list; nothing reaches the manager until
 * OnOkClick sends every non-default template. OnTemplatesUpdated merges outside changes into the
 * same list while the dialog is open.
 */
using log4net;
using paClient.Core;
using System;
using static System.Extensions;
using System.Linq;
using System.Windows.Forms;
using ZalriVio.ConfigurationModels.Models.Templates;
using paConsole.UI.Dialogs.GalriRa;
using CalnoRix.Collections;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.Controls.Templates;
using CalnoRix.General;
using CalnoRix.Services;
using ZalriVio.Common.Enums;
using System.Collections.Generic;
using ZalriVio.ConfigurationModels.Models.Template;

namespace paConsole.UI.IncidentTriggers.Templates
{
	public class TemplatesSettingsDialog : DevComponents.DotNetBar.Metro.MetroForm
	{
		#region Consts
		private static readonly ILog log = LogManager.GetLogger("TemplatesSettingsDialog");

		/// <summary>
		/// Grid column positions from the designer order Img, Type, sName, Remove, Edit, so index 3
		/// is the Remove image column and index 4 the Edit one.
		/// </summary>
		private const int COLUMN_INDEX_EDIT = 3;
		private const int COLUMN_INDEX_REMOVE = 4;
		private const string MSG_CANNOT_CHANGE_DEFAULTS = "ZalriVio templates cannot be changed";
		private const string MSG_TEMPLATE_IN_USE = "The template cannot be deleted as it is used by one or more trigger's follow-up actions.\nPlease make sure the template is not being used before trying to remove it.";
		private const string MSG_BOX_CAPTION = "ZalriVio";
		private const int MSG_BOX_WIDTH = 163;
		#endregion

		#region Private members
		private CalnoRix.ZalriVio.Client.paConsoleEngine _engine;
		private sxSortableBindingList<TemplateItem> _dataSourceList;
		private ToolTip _toolTip;
		/// <summary>
		/// The Advanced default template found while loading; Add opens the editor seeded with it.
		/// </summary>
		private TemplateModel _advancedTemplate;
		/// <summary>
		/// Set only when an editable, non-default row is selected; selecting a default row or
		/// clearing the selection leaves the previous value in place.
		/// </summary>
		private TemplateItem _selectedTemplate;
		#endregion

		#region Designer members
		private System.ComponentModel.IContainer components;
		private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel1;
		private DevComponents.DotNetBar.PanelEx pnlDescription;
		private DevComponents.DotNetBar.ButtonX btnOK;
		private DevComponents.DotNetBar.ButtonX btnCancel;
		private ucLabelHeader ucLabelHeader1;
		private DataGridView dgvTemplates;
		private DevComponents.DotNetBar.ButtonX btnChange;
		private DevComponents.DotNetBar.ButtonX btnDuplicate;
		private DevComponents.DotNetBar.ButtonX btnAdd;
		private DevComponents.DotNetBar.ButtonX btnRemove;
		private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient1;
		private DataGridViewImageColumn Img;
		private DataGridViewImageColumn Type;
		private DataGridViewTextBoxColumn sName;
		private DataGridViewImageColumn Remove;
		private DataGridViewImageColumn Edit;
		private Panel panelEdit;
		private DataGridViewImageColumn dataGridViewImageColumn1;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private DataGridViewImageColumn dataGridViewImageColumn2;
		private DataGridViewImageColumn dataGridViewImageColumn3;
		#endregion

		#region Constructor
		public TemplatesSettingsDialog()
		{

			InitializeComponent();
			// Turned off so only the designer's columns show, each bound by its DataPropertyName.
			dgvTemplates.AutoGenerateColumns = false;
			_toolTip = new ToolTip();
		}
		#endregion

		#region Public properties
		public TemplateItem SelectedTemplate
		{
			get
			{
				return _selectedTemplate;
			}

			private set
			{
				_selectedTemplate = value;
			}
		}
		#endregion

		#region Public functions
		public void Init()
		{
			// Fetches the engine, binds the list to the grid and loads it before subscribing, so
			// the first update event always finds a populated list to merge into.
			_engine = ServiceDirector.GetService<IServiceProvider>() as CalnoRix.ZalriVio.Client.paConsoleEngine;
			_dataSourceList = new sxSortableBindingList<TemplateItem>();
			dgvTemplates.DataSource = _dataSourceList;
			FillTemplatesList();
			_engine.EmailTemplateManager.ConfigurationUpdate += OnTemplatesUpdated;
		}
		#endregion

		#region Event Handlers
		private void btnCancel_Click(object sender, EventArgs e)
		{
			Close();
		}
		private void btnAdd_Click(object sender, EventArgs e)
		{
			AddTemplateItem(_advancedTemplate, true);
		}

		private void btnDuplicate_Click(object sender, EventArgs e)
		{
			TemplateItem selectedTemplateItem;
			GetSelectedTemplateItem(out selectedTemplateItem);
			// Duplicating works from any selected row, default or not, since only the model's
			// presence is checked, and the name stays editable.
			if (selectedTemplateItem?.TemplateModel != null)
			{
				AddTemplateItem(selectedTemplateItem.TemplateModel, false);
			}
		}

		private void btnEdit_Click(object sender, EventArgs e)
		{
			EditTemplate();
		}

		private void btnRemove_Click(object sender, EventArgs e)
		{
			RemoveTemplate();
		}

		private void dgvCellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			// Skips the header row (RowIndex -1) and the two image columns, whose single clicks
			// already run remove or edit in dgvCellContentClicked.
			if (e.RowIndex < 0 || e.ColumnIndex == COLUMN_INDEX_EDIT || e.ColumnIndex == COLUMN_INDEX_REMOVE) return;
			EditTemplate();
		}

		private void dgvCellContentClicked(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0) return;
			// Index 3 is the Remove image column in the grid, so a click there removes and a click
			// on index 4 edits.
			if (e.ColumnIndex == COLUMN_INDEX_EDIT)
			{
				RemoveTemplate();
			}
			else if (e.ColumnIndex == COLUMN_INDEX_REMOVE)
			{
				EditTemplate();
			}
		}

		private void dgvTemplates_SelectionChanged(object sender, EventArgs e)
		{
			TemplateItem selectedTemplateItem;
			if (GetSelectedTemplateItem(out selectedTemplateItem))
			{
				SelectedTemplate = selectedTemplateItem;
				UpdateEditButtonsState(true);
			}
			else
			{
				// Reached for no selection (isDefault null, which also disables Duplicate) or a
				// default row (isDefault true, which adds the "cannot be changed" tooltips).
				UpdateEditButtonsState(false, selectedTemplateItem?.TemplateModel.IsDefault);
			}
		}

		private void dgvTemplates_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			// Only the two image columns get a tooltip; default rows explain why they cannot be
			// changed, and other rows have it cleared so stale text does not linger.
			if (dgvTemplates.Rows.Count > e.RowIndex && (e.ColumnIndex == COLUMN_INDEX_EDIT || e.ColumnIndex == COLUMN_INDEX_REMOVE))
			{
				var cell = dgvTemplates[e.ColumnIndex, e.RowIndex] as DataGridViewImageCell;
				if (cell == null) return;
				var templateItem = dgvTemplates.Rows[e.RowIndex].DataBoundItem as TemplateItem;
				if (templateItem != null && templateItem.TemplateModel.IsDefault)
				{
					cell.ToolTipText = MSG_CANNOT_CHANGE_DEFAULTS;
				}
				else
				{
					cell.ToolTipText = string.Empty;
				}
			}
		}

		private async void OnOkClick(object sender, EventArgs e)
		{
			// Waits for the manager to store the templates before closing.
			await _engine.EmailTemplateManager.UpdateTemplates(GetAllNonDefaultTemplates());
			Close();
		}
		#endregion

		#region Private Functions

		private void FillTemplatesList()
		{
			// Defaults are added first, then user templates; if several defaults are Advanced, the
			// last one wins.
			foreach (var templateModel in _engine.EmailTemplateManager.DefaultsTemplates)
			{
				_dataSourceList.Add(new TemplateItem(templateModel));
				if (templateModel.TemplateType == TemplateType.Advanced)
				{
					_advancedTemplate = templateModel;
				}
			}
			foreach (var templateModel in _engine.EmailTemplateManager.UserTemplates)
			{
				_dataSourceList.Add(new TemplateItem(templateModel.Value));
			}
			// Runs after both loads so ignored names are dropped whichever group they came from.
			FilterIgnoredTemplatesForCudMode();
		}
		
		private void FilterIgnoredTemplatesForCudMode()
		{
			if (ConsoleEdition.IsConsoleInCuForVirtualServersMode)
			{
				// Matches are collected first and removed afterwards, because removing from
				// _dataSourceList inside its own foreach would break the enumeration.
				var templatesToRemove = new List<TemplateItem>();
				foreach (var templateName in ConsoleEdition.GetListOfIgnoredTemplatesForCudMode())
				{
					foreach (TemplateItem templateItem in _dataSourceList)
					{
						// An ordinal, case-sensitive match: "Alert" does not remove "alert".
						if (string.Equals(templateItem.Name, templateName))
						{
							templatesToRemove.Add(templateItem);
						}
					}
				}
				foreach (TemplateItem templateToRemove in templatesToRemove)
				{
					_dataSourceList.Remove(templateToRemove);
				}
			}

		}

		/// <summary>
		/// Returns the dialog's new template on OK and null on any other result; the names passed
		/// for checking come from the manager's dictionary, not from the grid.
		/// </summary>
		private TemplateModel OpenEdit(TemplateModel templateModel, bool isEdit = false, bool isNameEditable = true)
		{

			using (var editTemplateDialog = new EditTemplateDialog())
			{
				var existingTemplateNames = _engine.EmailTemplateManager.GetTemplatesDictionary().Values.Select(x=>x.Name).ToList();
				editTemplateDialog.Init(templateModel, existingTemplateNames, isEdit, isNameEditable);
				if (editTemplateDialog.ShowDialog() == DialogResult.OK)
				{
					return editTemplateDialog.GetNewTemplate();
				}
			}

			return null;
		}

		/// <summary>
		/// Returns true only for a selected row with a non-default model, but sets the out value
		/// for any selected row so callers can still inspect a default one.
		/// </summary>
		private bool GetSelectedTemplateItem(out TemplateItem templateItem)
		{
			templateItem = null;
			TemplateItem currentTemplateItem = GetCurrentTemplateItem();
			if (currentTemplateItem != null)
			{
				templateItem = currentTemplateItem;
				return templateItem.TemplateModel != null && !templateItem.TemplateModel.IsDefault;
			}
			return false;
		}

		private TemplateItem GetCurrentTemplateItem()
		{
			if (dgvTemplates.SelectedRows.Count > 0)
			{
				return dgvTemplates.SelectedRows[0].DataBoundItem as TemplateItem;
			}
			return null;
		}

		private void RemoveTemplate()
		{
			TemplateItem selectedTemplateItem;
			if (!GetSelectedTemplateItem(out selectedTemplateItem))
			{
				return;
			}

			// A template referenced by any trigger action is kept and an error is shown instead of
			// removing it.
			if (IsTemplateInUse(selectedTemplateItem.TemplateModel))
			{
				sxMessageBox.ShowOKMessage(MSG_TEMPLATE_IN_USE, MSG_BOX_CAPTION, eMessageIcon.Error, MSG_BOX_WIDTH, true);
				return;
			}

			TemplateItem currentTemplateItem = GetCurrentTemplateItem();
			if (currentTemplateItem != null)
			{
				_dataSourceList.Remove(currentTemplateItem);
			}
		}

		private bool IsTemplateInUse(TemplateModel templateModel)
		{
			TemplateModel currentTemplateModel = templateModel;
			if (currentTemplateModel == null)
			{
				return false;
			}
			// Walks every action of every incident trigger and stops at the first TemplateId
			// match; actions with a null or empty TemplateId are skipped.
			foreach (IncidentTrigger incidentTriggerItem in AlertsFactory.Current.GetIncidentTriggerList())
			{
				foreach (TriggerAction triggerAction in incidentTriggerItem.TriggerActions)
				{
					if (!triggerAction.TemplateId.IsNullOrEmpty() && triggerAction.TemplateId.CompareTo(currentTemplateModel.TemplateId) == 0)
					{
						return true;
					}
				}
			}
			return false;
		}

		private void UpdateEditButtonsState(bool enabled, bool? isDefault = null)
		{
			btnChange.Enabled = enabled;
			btnRemove.Enabled = enabled;
			if (enabled)
			{
				// Enabled state clears every tooltip on the form's ToolTip, including the
				// default-template ones set in the branch below.
				_toolTip.RemoveAll();
				btnDuplicate.Enabled = true;
			}
			else
			{
				// With isDefault false and enabled false, Duplicate keeps whatever state it
				// already had.
				if (isDefault.HasValue && isDefault.Value)
				{
					_toolTip.SetToolTip(btnChange, MSG_CANNOT_CHANGE_DEFAULTS);
					_toolTip.SetToolTip(btnRemove, MSG_CANNOT_CHANGE_DEFAULTS);
					btnDuplicate.Enabled = true;
				}
				else if (!isDefault.HasValue)
				{
					btnDuplicate.Enabled = false;
				}
			}
		}

		private void EditTemplate()
		{
			TemplateItem selectedTemplateItem;
			if (!GetSelectedTemplateItem(out selectedTemplateItem))
			{
				return;
			}

			var templateModel = selectedTemplateItem.TemplateModel;
			var newTemplate = OpenEdit(templateModel, true);
			if (newTemplate != null)
			{
				// An unchanged result returns early, so the row is not replaced.
				if(templateModel.Equals(newTemplate))
				{
					return;
				}
				// Keeps the original ID, type, format and minimum version, and takes name,
				// subject, body and IsDefault from the edited result.
				var newTemplateModel = new TemplateModel(
					templateModel.TemplateId,
					templateModel.TemplateType,
					templateModel.FormatType,
					newTemplate.Name,
					newTemplate.Subject,
					newTemplate.Body,
					newTemplate.IsDefault, templateModel.MinSupportedVersion);
				
				var index = _dataSourceList.IndexOf(selectedTemplateItem);
				if (index > 0)
				{
					var item = new TemplateItem(newTemplateModel);
					// Removing then inserting at the same index keeps the row's position in the
					// grid.
					_dataSourceList.RemoveAt(index);
					_dataSourceList.Insert(index, item);
				}
			}
		}

		private void AddTemplateItem(TemplateModel templateModel, bool isNameEditable)
		{
			var newTemplateModel = OpenEdit(templateModel, false, isNameEditable);
			if (newTemplateModel != null)
			{
				var existingNamesDictionary = GetExistingNamesDictionary();
				// Names are compared against the grid list with the default case-sensitive
				// comparer, so "Alert" and "alert" can coexist; an empty name is rejected the same
				// way as a duplicate.
				if (!String.IsNullOrEmpty(newTemplateModel.Name) &&
				                          !existingNamesDictionary.ContainsKey(newTemplateModel.Name))
				{
					_dataSourceList.Add(new TemplateItem(newTemplateModel));
				}
				else
				{
					sxMessageBox.ShowOKMessage($"Template {newTemplateModel.Name} already exists or name is empty",
						"Duplicate Name or Empty Name detected",eMessageIcon.Error, 120, true);
				}
			}
		}

		private Dictionary<string, string> GetExistingNamesDictionary()
		{
			var existingNamesDictionary = new Dictionary<string, string>();
			foreach (TemplateItem templateItem in _dataSourceList)
			{
				if (!String.IsNullOrEmpty(templateItem.Name) && !existingNamesDictionary.ContainsKey(templateItem.Name))
				{
					existingNamesDictionary.Add(templateItem.Name, String.Empty);
				}
			}
			return existingNamesDictionary;
		}

		private Dictionary<string, TemplateModel> GetExistingTemplateDictionary()
		{
			var dictionary = new Dictionary<string, TemplateModel>();
			foreach (TemplateItem templateItem in _dataSourceList)
			{
				var templateModel = templateItem.TemplateModel;
				if (templateModel == null)
				{
					continue;
				}
				// Keyed by TemplateId; Dictionary.Add throws ArgumentException if two rows share
				// an ID.
				dictionary.Add(templateModel.TemplateId, templateModel);
			}
			return dictionary;
		}

		private Dictionary<string, TemplateModel> GetAllNonDefaultTemplates()
		{
			var templates = new Dictionary<string, TemplateModel> ();
			foreach (var templateItem in _dataSourceList)
			{
				var templateModel = templateItem.TemplateModel;
				// Default templates are never sent; rows removed from the grid are simply absent
				// from the result.
				if (templateModel == null || templateModel.IsDefault)
					continue;

				templates.Add(templateModel.TemplateId, templateModel);
			}
			return templates;
		}

		private void OnTemplatesUpdated(object sender, EventArgs e)
		{
			// When QueueSafeInvoke returns true the handler stops here; the merge below runs only
			// when it returns false.
			if (this.QueueSafeInvoke(sender, e)) return;

			// Snapshot of IDs taken before any change, so templates appended at the end are judged
			// against the list as it was.
			var existingTemplateIdsDictionary = GetExistingTemplateDictionary();
			var updatedTemplatesDictionary = _engine.EmailTemplateManager.GetTemplatesDictionary();
			var templateIdsToRemove = new List<TemplateItem>();

			foreach (TemplateItem templateItem in _dataSourceList)
			{
				var templateModel = templateItem.TemplateModel;
				if(templateModel.IsDefault) continue;

				if (templateModel == null) continue;

				// Example: grid holds user templates A and B, update holds A' and C; A's row gets
				// model A', B is removed, and C is appended below. Default rows are left as they
				// are.
				if (updatedTemplatesDictionary.TryGetValue(templateModel.TemplateId, out var updatedTemplateModel))
				{
					templateItem.TemplateModel = updatedTemplateModel;
				}
				else
				{
					templateIdsToRemove.Add(templateItem);
				}
			}

			foreach (var templateModel in templateIdsToRemove)
			{
				_dataSourceList.Remove(templateModel);
			}

			foreach (var templateModel in updatedTemplatesDictionary.Values)
			{
				if (!templateModel.IsDefault && !existingTemplateIdsDictionary.ContainsKey(templateModel.TemplateId))
				{
					_dataSourceList.Add(new TemplateItem(templateModel));
				}
			}
		}
		#endregion

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			// Exceptions during disposal are logged and swallowed so closing the form does not
			// throw.
			try
			{
				if (disposing && components != null)
				{
					components.Dispose();
				}
				base.Dispose(disposing);
			}
			catch (Exception ex)
			{
				log.Error("Failed to dispose TemplatesSettingsDialog", ex);
			}
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Designer layout: a four-row table with the header, the button row, the grid and the
		/// OK/Cancel panel; the grid's column order fixes the index constants above.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TemplatesSettingsDialog));
			this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
			this.pnlDescription = new DevComponents.DotNetBar.PanelEx();
			this.btnOK = new DevComponents.DotNetBar.ButtonX();
			this.btnCancel = new DevComponents.DotNetBar.ButtonX();
			this.ucLabelHeader1 = new paConsole.UI.Dialogs.GalriRa.ucLabelHeader();
			this.dgvTemplates = new System.Windows.Forms.DataGridView();
			this.Img = new System.Windows.Forms.DataGridViewImageColumn();
			this.Type = new System.Windows.Forms.DataGridViewImageColumn();
			this.sName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Remove = new System.Windows.Forms.DataGridViewImageColumn();
			this.Edit = new System.Windows.Forms.DataGridViewImageColumn();
			this.btnDuplicate = new DevComponents.DotNetBar.ButtonX();
			this.btnAdd = new DevComponents.DotNetBar.ButtonX();
			this.btnRemove = new DevComponents.DotNetBar.ButtonX();
			this.panelEdit = new System.Windows.Forms.Panel();
			this.btnChange = new DevComponents.DotNetBar.ButtonX();
			this.styleManagerAmbient1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
			this.dataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
			this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewImageColumn2 = new System.Windows.Forms.DataGridViewImageColumn();
			this.dataGridViewImageColumn3 = new System.Windows.Forms.DataGridViewImageColumn();
			this.transparentTableLayoutPanel1.SuspendLayout();
			this.pnlDescription.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvTemplates)).BeginInit();
			this.panelEdit.SuspendLayout();
			this.SuspendLayout();
			// 
			// transparentTableLayoutPanel1
			// 
			this.transparentTableLayoutPanel1.BackColor = System.Drawing.Color.White;
			this.transparentTableLayoutPanel1.ColumnCount = 4;
			this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.transparentTableLayoutPanel1.Controls.Add(this.pnlDescription, 0, 3);
			this.transparentTableLayoutPanel1.Controls.Add(this.ucLabelHeader1, 0, 0);
			this.transparentTableLayoutPanel1.Controls.Add(this.dgvTemplates, 0, 2);
			this.transparentTableLayoutPanel1.Controls.Add(this.btnDuplicate, 1, 1);
			this.transparentTableLayoutPanel1.Controls.Add(this.btnAdd, 0, 1);
			this.transparentTableLayoutPanel1.Controls.Add(this.btnRemove, 3, 1);
			this.transparentTableLayoutPanel1.Controls.Add(this.panelEdit, 2, 1);
			this.transparentTableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.styleManagerAmbient1.SetEnableAmbientSettings(this.transparentTableLayoutPanel1, DevComponents.DotNetBar.eAmbientSettings.None);
			this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
			this.transparentTableLayoutPanel1.Padding = new System.Windows.Forms.Padding(3);
			this.transparentTableLayoutPanel1.RowCount = 4;
			this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 110F));
			this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
			this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
			this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(537, 489);
			this.transparentTableLayoutPanel1.TabIndex = 44;
			// 
			// pnlDescription
			// 
			this.pnlDescription.CanvasColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(239)))), ((int)(((byte)(243)))));
			this.pnlDescription.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.transparentTableLayoutPanel1.SetColumnSpan(this.pnlDescription, 4);
			this.pnlDescription.Controls.Add(this.btnOK);
			this.pnlDescription.Controls.Add(this.btnCancel);
			this.pnlDescription.DisabledBackColor = System.Drawing.Color.Empty;
			this.pnlDescription.Dock = System.Windows.Forms.DockStyle.Fill;
			this.styleManagerAmbient1.SetEnableAmbientSettings(this.pnlDescription, DevComponents.DotNetBar.eAmbientSettings.None);
			this.pnlDescription.Location = new System.Drawing.Point(6, 449);
			this.pnlDescription.Name = "pnlDescription";
			this.pnlDescription.Size = new System.Drawing.Size(525, 34);
			this.pnlDescription.Style.Alignment = System.Drawing.StringAlignment.Center;
			this.pnlDescription.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(239)))), ((int)(((byte)(243)))));
			this.pnlDescription.Style.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(239)))), ((int)(((byte)(243)))));
			this.pnlDescription.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
			this.pnlDescription.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
			this.pnlDescription.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			this.pnlDescription.Style.GradientAngle = 90;
			this.pnlDescription.TabIndex = 34;
			// 
			// btnOK
			// 
			this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(239)))), ((int)(((byte)(243)))));
			this.btnOK.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.btnOK.Location = new System.Drawing.Point(366, 6);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "&OK";
			this.btnOK.Click += new System.EventHandler(this.OnOkClick);
			// 
			// btnCancel
			// 
			this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(239)))), ((int)(((byte)(243)))));
			this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(447, 6);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// ucLabelHeader1
			// 
			this.transparentTableLayoutPanel1.SetColumnSpan(this.ucLabelHeader1, 4);
			this.ucLabelHeader1.Description = resources.GetString("ucLabelHeader1.Description");
			this.ucLabelHeader1.DividerColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
			this.ucLabelHeader1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ucLabelHeader1.Header = "Template Settings";
			this.ucLabelHeader1.Location = new System.Drawing.Point(6, 6);
			this.ucLabelHeader1.Margin = new System.Windows.Forms.Padding(3, 3, 3, 5);
			this.ucLabelHeader1.Name = "ucLabelHeader1";
			this.ucLabelHeader1.Size = new System.Drawing.Size(525, 102);
			this.ucLabelHeader1.TabIndex = 0;
			// 
			// dgvTemplates
			// 
			this.dgvTemplates.AllowUserToAddRows = false;
			this.dgvTemplates.AllowUserToDeleteRows = false;
			this.dgvTemplates.AllowUserToResizeRows = false;
			this.dgvTemplates.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dgvTemplates.BackgroundColor = System.Drawing.Color.White;
			this.dgvTemplates.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvTemplates.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.Img,
			this.Type,
			this.sName,
			this.Remove,
			this.Edit});
			this.transparentTableLayoutPanel1.SetColumnSpan(this.dgvTemplates, 4);
			this.dgvTemplates.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgvTemplates.GridColor = System.Drawing.Color.White;
			this.dgvTemplates.Location = new System.Drawing.Point(6, 148);
			this.dgvTemplates.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
			this.dgvTemplates.MultiSelect = false;
			this.dgvTemplates.Name = "dgvTemplates";
			this.dgvTemplates.RowHeadersVisible = false;
			this.dgvTemplates.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvTemplates.Size = new System.Drawing.Size(525, 295);
			this.dgvTemplates.TabIndex = 1;
			this.dgvTemplates.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvCellContentClicked);
			this.dgvTemplates.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvCellDoubleClick);
			this.dgvTemplates.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvTemplates_CellFormatting);
			this.dgvTemplates.SelectionChanged += new System.EventHandler(this.dgvTemplates_SelectionChanged);
			// 
			// Img
			// 
			this.Img.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.Img.DataPropertyName = "Img";
			this.Img.FillWeight = 20F;
			this.Img.HeaderText = "Source";
			this.Img.Name = "Img";
			this.Img.ReadOnly = true;
			this.Img.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.Img.Width = 47;
			// 
			// Type
			// 
			this.Type.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.Type.DataPropertyName = "Type";
			this.Type.FillWeight = 20F;
			this.Type.HeaderText = "Type";
			this.Type.Name = "Type";
			this.Type.ReadOnly = true;
			this.Type.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.Type.Width = 37;
			// 
			// sName
			// 
			this.sName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.sName.DataPropertyName = "Name";
			this.sName.FillWeight = 33.16413F;
			this.sName.HeaderText = "Name";
			this.sName.Name = "sName";
			this.sName.ReadOnly = true;
			// 
			// Remove
			// 
			this.Remove.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.Remove.DataPropertyName = "RemoveImg";
			this.Remove.FillWeight = 50F;
			this.Remove.HeaderText = "";
			this.Remove.Name = "Remove";
			this.Remove.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.Remove.Width = 5;
			// 
			// Edit
			// 
			this.Edit.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.Edit.DataPropertyName = "EditImg";
			this.Edit.FillWeight = 20F;
			this.Edit.HeaderText = "";
			this.Edit.Image = global::paConsole.UI.Properties.Resources.Rename_16;
			this.Edit.Name = "Edit";
			this.Edit.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.Edit.Width = 5;
			// 
			// btnDuplicate
			// 
			this.btnDuplicate.AccessibleRole = System.Windows.Forms.AccessibleRole.CheckButton;
			this.btnDuplicate.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
			this.btnDuplicate.Dock = System.Windows.Forms.DockStyle.Fill;
			this.btnDuplicate.FocusCuesEnabled = false;
			this.btnDuplicate.Image = global::paConsole.UI.Properties.Resources.DuplicateTemplate;
			this.btnDuplicate.Location = new System.Drawing.Point(138, 118);
			this.btnDuplicate.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
			this.btnDuplicate.Name = "btnDuplicate";
			this.btnDuplicate.Size = new System.Drawing.Size(126, 17);
			this.btnDuplicate.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.btnDuplicate.TabIndex = 2;
			this.btnDuplicate.Text = "&Duplicate";
			this.btnDuplicate.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
			this.btnDuplicate.TextColor = System.Drawing.Color.Black;
			this.btnDuplicate.Click += new System.EventHandler(this.btnDuplicate_Click);
			// 
			// btnAdd
			// 
			this.btnAdd.AccessibleRole = System.Windows.Forms.AccessibleRole.CheckButton;
			this.btnAdd.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
			this.btnAdd.Dock = System.Windows.Forms.DockStyle.Fill;
			this.btnAdd.FocusCuesEnabled = false;
			this.btnAdd.Image = global::paConsole.UI.Properties.Resources.New_Report;
			this.btnAdd.Location = new System.Drawing.Point(6, 118);
			this.btnAdd.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(126, 17);
			this.btnAdd.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.btnAdd.TabIndex = 1;
			this.btnAdd.Text = "&Add";
			this.btnAdd.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
			this.btnAdd.TextColor = System.Drawing.Color.Black;
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnRemove
			// 
			this.btnRemove.AccessibleRole = System.Windows.Forms.AccessibleRole.CheckButton;
			this.btnRemove.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
			this.btnRemove.Dock = System.Windows.Forms.DockStyle.Fill;
			this.btnRemove.FocusCuesEnabled = false;
			this.btnRemove.Image = global::paConsole.UI.Properties.Resources.Delete;
			this.btnRemove.Location = new System.Drawing.Point(402, 118);
			this.btnRemove.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(129, 17);
			this.btnRemove.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.btnRemove.TabIndex = 0;
			this.btnRemove.Text = "&Remove";
			this.btnRemove.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
			this.btnRemove.TextColor = System.Drawing.Color.Black;
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.btnChange);
			this.panelEdit.Dock = System.Windows.Forms.DockStyle.Fill;
			this.styleManagerAmbient1.SetEnableAmbientSettings(this.panelEdit, DevComponents.DotNetBar.eAmbientSettings.None);
			this.panelEdit.Location = new System.Drawing.Point(270, 116);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(126, 19);
			this.panelEdit.TabIndex = 35;
			// 
			// btnChange
			// 
			this.btnChange.AccessibleRole = System.Windows.Forms.AccessibleRole.CheckButton;
			this.btnChange.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
			this.btnChange.Dock = System.Windows.Forms.DockStyle.Fill;
			this.btnChange.FocusCuesEnabled = false;
			this.btnChange.Image = global::paConsole.UI.Properties.Resources.Rename_16;
			this.btnChange.Location = new System.Drawing.Point(0, 0);
			this.btnChange.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
			this.btnChange.Name = "btnChange";
			this.btnChange.Size = new System.Drawing.Size(126, 19);
			this.btnChange.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.btnChange.TabIndex = 3;
			this.btnChange.Text = "&Edit";
			this.btnChange.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
			this.btnChange.TextColor = System.Drawing.Color.Black;
			this.btnChange.Click += new System.EventHandler(this.btnEdit_Click);
			// 
			// dataGridViewImageColumn1
			// 
			this.dataGridViewImageColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.dataGridViewImageColumn1.DataPropertyName = "Img";
			this.dataGridViewImageColumn1.FillWeight = 20F;
			this.dataGridViewImageColumn1.HeaderText = "Source";
			this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
			this.dataGridViewImageColumn1.ReadOnly = true;
			this.dataGridViewImageColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// dataGridViewTextBoxColumn1
			// 
			this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.dataGridViewTextBoxColumn1.DataPropertyName = "Name";
			this.dataGridViewTextBoxColumn1.FillWeight = 33.16413F;
			this.dataGridViewTextBoxColumn1.HeaderText = "Name";
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			this.dataGridViewTextBoxColumn1.ReadOnly = true;
			// 
			// dataGridViewImageColumn2
			// 
			this.dataGridViewImageColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.dataGridViewImageColumn2.DataPropertyName = "RemoveImg";
			this.dataGridViewImageColumn2.FillWeight = 50F;
			this.dataGridViewImageColumn2.HeaderText = "";
			this.dataGridViewImageColumn2.Name = "dataGridViewImageColumn2";
			this.dataGridViewImageColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// dataGridViewImageColumn3
			// 
			this.dataGridViewImageColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.dataGridViewImageColumn3.DataPropertyName = "EditImg";
			this.dataGridViewImageColumn3.FillWeight = 20F;
			this.dataGridViewImageColumn3.HeaderText = "";
			this.dataGridViewImageColumn3.Image = global::paConsole.UI.Properties.Resources.Rename_16;
			this.dataGridViewImageColumn3.Name = "dataGridViewImageColumn3";
			this.dataGridViewImageColumn3.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// TemplatesSettingsDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(537, 489);
			this.Controls.Add(this.transparentTableLayoutPanel1);
			this.DoubleBuffered = true;
			this.styleManagerAmbient1.SetEnableAmbientSettings(this, DevComponents.DotNetBar.eAmbientSettings.None);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(553, 528);
			this.Name = "TemplatesSettingsDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Template Settings";
			this.transparentTableLayoutPanel1.ResumeLayout(false);
			this.pnlDescription.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgvTemplates)).EndInit();
			this.panelEdit.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
