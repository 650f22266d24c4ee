/*
 * Provides a search box that turns typed text into filter requests for the incidents grid. Typing
 * raises OnFilterClueChanged at once, swaps the clear button image and starts tmrFilterTerm. The
 * timer's tick later calls ApplyFilterData, which stops the timer and raises OnFilterChanged with
 * the current text. The _isInit flag is set around text changes made in code, so those changes
 * neither restart the timer nor raise OnFilterChanged. The clear button skips the timer and
 * applies the empty filter straight away.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using CalnoRix.ZalriVio.Incidents.Contracts.Info;
using CalnoRix.Controls.Transparent;
using CalnoRix.General;
using paConsole.UI.IncidentsViewer.DataManger;
using MsgBoxIcon = System.Windows.Forms.MessageBoxIcon;

namespace paConsole.UI.IncidentsViewer.Controls
{
	public class ucIncidentsFilter : UserControl
	{
		public event EventHandler<IncidentsGridFilterChangedEventArgs> OnFilterChanged;

		private bool _isInit;

		// Mark that the text that the user/UI entered need to be displayed to the end of the TextBox
		private bool _setSelection;
		/// <summary>
		/// Serializes the body of Init; no other member takes this lock.
		/// </summary>
		private object _lockObj = new object();
		public ucIncidentsFilter()
		{
			InitializeComponent();
		}

		public void Init(IncidentsGridFilter gridFilters)
		{
			// When QueueSafeInvoke returns true, this method stops here; gridFilters is only
			// passed on to that call.
			if (sxGeneralHelper.QueueSafeInvoke(this, new object[] { gridFilters }))
				return;
			
			lock (_lockObj)
			{
				try
				{
					// Set before clearing so the text change from RemoveFilterText and ApplyFilter
					// are both suppressed; the finally block resets it even if a step throws.
					_isInit = true;
					RemoveFilterText();
					FilterClueChanged();
					UpdateFilterImage(IsTextFilter);
					this.Refresh();
				}
				catch (Exception ex)
				{
					MessageBoxEx.Show(string.Concat("Error during init incidents filter. ", sxDebug.GetRecursiveException(ex)),
										"Incidents Filter Error", MessageBoxButtons.OK,
										MsgBoxIcon.Hand);
				}
				finally
				{
					_isInit = false;
				}
			}
		}

		private void txtFilter_Enter(object sender, EventArgs e)
		{
			_isInit = true;
			_isInit = false;
		}

		private void txtFilter_TextChanged(object sender, EventArgs e)
		{
			if (_isInit)
				return;

			FilterClueChanged();
			UpdateFilterImage(IsTextFilter);
			_setSelection = true;
			// The filter is sent only on the next tick of the 1000 ms timer, not on every
			// keystroke.
			tmrFilterTerm.Start();
		}

		public event EventHandler<OnIncidentsFilterClueChangedEventArgs> OnFilterClueChanged;

		private void OnFilterClueChangedInvoke(bool hasFilter)
		{
			if (OnFilterClueChanged != null)
				OnFilterClueChanged(this, new OnIncidentsFilterClueChangedEventArgs {hasFilters = hasFilter});
		}

		private void FilterClueChanged()
		{
			var isFilter = IsTextFilter;
			OnFilterClueChangedInvoke(isFilter);
		}

		public bool IsTextFilter
		{
			get
			{
				// Any non-empty text counts as a filter, including text made only of spaces.
				if (String.IsNullOrEmpty(txtFilter.Text))
					return false;

				return true;
			}
		}

		public string FilterText
		{
			get
			{
				if (!IsTextFilter)
					return String.Empty;
				
				return txtFilter.Text;
			}
		}

		private void ApplyFilter()
		{
			if (OnFilterChanged != null && !_isInit)
			{
				var args = new IncidentsGridFilterChangedEventArgs();
				args.GridFilters.Filter = FilterText;
				OnFilterChanged(this, args);
			}
		}

		private void tmrFilterTerm_Tick(object sender, EventArgs e)
		{
			ApplyFilterData();
		}

		private void ApplyFilterData()
		{
			try
			{
				// The timer is stopped first, so each start of the timer yields one filter
				// request.
				tmrFilterTerm.Stop();
				ApplyFilter();
				if (_setSelection)
				{
					// Moves the caret after the last character, so text "abc" gives SelectionStart
					// 3; this happens only after a typed change, which sets _setSelection.
					txtFilter.SelectionStart = txtFilter.Text.Length;
					txtFilter.Focus();
					_setSelection = false;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(
					"Error during search incidents by filter.\r\n" + sxDebug.GetRecursiveException(ex), 
					"Filter Error", MessageBoxButtons.OK,
					MessageBoxIcon.Error);
			}
		}

		private void UpdateFilterImage(bool isTextFilter)
		{
			this.btnClear.Image = (isTextFilter ? Properties.Resources.Small_X__like_google_search_ : Properties.Resources.searchFilter);
			// Use the AccessibleRole just to identify the mode, 43 mean image of X, 0 mean the regular mode
			this.btnClear.AccessibleRole = (isTextFilter ? AccessibleRole.PushButton : AccessibleRole.None);
		}

		private void btnClear_Click(object sender, EventArgs e)
		{
			if (!String.IsNullOrEmpty(txtFilter.Text))
			{
				RemoveFilterText();
				FilterClueChanged();
				UpdateFilterImage(IsTextFilter);
				// Called directly rather than through the timer, so clearing filters at once;
				// ApplyFilter then sends an empty FilterText.
				ApplyFilterData();
			}
		}

		private void txtFilter_Leave(object sender, EventArgs e)
		{
			if (String.IsNullOrEmpty(txtFilter.Text))
				RemoveFilterText();
		}

		private void RemoveFilterText()
		{
			_isInit = true;
			txtFilter.Text = String.Empty;
			_isInit = false;
		}

		public void SetMonikerFilter(string filterTerm)
		{
			txtFilter.Focus();
			// Assigning a different text raises TextChanged, which sends the term through the
			// usual timer-delayed path.
			txtFilter.Text = filterTerm;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tmrFilterTerm = new System.Windows.Forms.Timer(this.components);
			this.transparentTableLayoutPanel1 = new TransparentTableLayoutPanel(this.components);
			this.txtFilter = new TextBoxX();
			this.btnClear = new ButtonX();
			this.labelX1 = new LabelX();
			this.transparentTableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tmrFilterTerm
			// 
			this.tmrFilterTerm.Interval = 1000;
			this.tmrFilterTerm.Tick += new System.EventHandler(this.tmrFilterTerm_Tick);
			// 
			// transparentTableLayoutPanel1
			// 
			this.transparentTableLayoutPanel1.ColumnCount = 4;
			this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 49F));
			this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 237F));
			this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 33F));
			this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 27F));
			this.transparentTableLayoutPanel1.Controls.Add(this.btnClear, 3, 0);
			this.transparentTableLayoutPanel1.Controls.Add(this.labelX1, 0, 0);
			this.transparentTableLayoutPanel1.Controls.Add(this.txtFilter, 1, 0);
			this.transparentTableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.transparentTableLayoutPanel1.Margin = new System.Windows.Forms.Padding(4);
			this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
			this.transparentTableLayoutPanel1.RowCount = 1;
			this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(692, 37);
			this.transparentTableLayoutPanel1.TabIndex = 5;
			// 
			// txtFilter
			// 
			this.txtFilter.BackColor = System.Drawing.Color.White;
			this.txtFilter.Border.Class = "TextBoxBorder";
			this.txtFilter.Border.CornerType = eCornerType.Square;
			this.transparentTableLayoutPanel1.SetColumnSpan(this.txtFilter, 2);
			this.txtFilter.DisabledBackColor = System.Drawing.Color.White;
			this.txtFilter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtFilter.ForeColor = System.Drawing.Color.Black;
			this.txtFilter.Location = new System.Drawing.Point(53, 6);
			this.txtFilter.Margin = new System.Windows.Forms.Padding(4, 6, 0, 4);
			this.txtFilter.Name = "txtFilter";
			this.txtFilter.PreventEnterBeep = true;
			this.txtFilter.Size = new System.Drawing.Size(758, 22);
			this.txtFilter.TabIndex = 0;
			this.txtFilter.WatermarkText = "Search incidents";
			this.txtFilter.TextChanged += new System.EventHandler(this.txtFilter_TextChanged);
			this.txtFilter.Enter += new System.EventHandler(this.txtFilter_Enter);
			this.txtFilter.Leave += new System.EventHandler(this.txtFilter_Leave);
			// 
			// btnClear
			// 
			this.btnClear.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnClear.BackColor = System.Drawing.Color.White;
			this.btnClear.ColorTable = eButtonColor.OrangeWithBackground;
			this.btnClear.Cursor = System.Windows.Forms.Cursors.Default;
			this.btnClear.Dock = System.Windows.Forms.DockStyle.Fill;
			this.btnClear.Image = Properties.Resources.Small_X__like_google_search_;
			this.btnClear.Location = new System.Drawing.Point(659, 6);
			this.btnClear.Margin = new System.Windows.Forms.Padding(0, 6, 4, 4);
			this.btnClear.MaximumSize = new System.Drawing.Size(27, 25);
			this.btnClear.Name = "btnClear";
			this.btnClear.Shape = new RoundRectangleShapeDescriptor();
			this.btnClear.Size = new System.Drawing.Size(27, 25);
			this.btnClear.Style = eDotNetBarStyle.StyleManagerControlled;
			this.btnClear.TabIndex = 6;
			this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
			// 
			// labelX1
			// 
			this.labelX1.BackgroundStyle.CornerType = eCornerType.Square;
			this.labelX1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelX1.Location = new System.Drawing.Point(4, 4);
			this.labelX1.Margin = new System.Windows.Forms.Padding(4);
			this.labelX1.Name = "labelX1";
			this.labelX1.Size = new System.Drawing.Size(41, 29);
			this.labelX1.TabIndex = 1;
			this.labelX1.Text = "Filter:";
			// 
			// ucIncidentsFilter
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.transparentTableLayoutPanel1);
			this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.Name = "ucIncidentsFilter";
			this.Size = new System.Drawing.Size(692, 37);
			this.transparentTableLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private System.ComponentModel.IContainer components;
		private TextBoxX txtFilter;
		private LabelX labelX1;
		private System.Windows.Forms.Timer tmrFilterTerm;
		private TransparentTableLayoutPanel transparentTableLayoutPanel1;
		private ButtonX btnClear;
	}

	public class OnIncidentsFilterClueChangedEventArgs : EventArgs
	{
		private bool _hasFilters;

		public bool hasFilters
		{
			get
			{
				return _hasFilters;
			}
			set
			{
				_hasFilters = value;
			}
		}
	}
}
