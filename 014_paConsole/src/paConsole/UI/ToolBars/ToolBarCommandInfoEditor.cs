using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
namespace paConsole.UI.ToolBars
{
	/// <summary>
	/// UITypeEditor implementation for ToolBarCommandInfo
	/// </summary>
	public class ToolBarCommandInfoEditor: UITypeEditor
	{
		#region Constructor

		/// <summary>
		/// Initializes a new object of type ToolBarCommandInfoEditor
		/// </summary>
		public ToolBarCommandInfoEditor ()
		{

		}

		#endregion

		#region UITypeEditor Members

		/// <summary>
		/// Edits the value using this editor
		/// </summary>
		/// <param name="context">Additional context informations</param>
		/// <param name="provider">Service provider</param>
		/// <param name="value">Old value</param>
		/// <returns>New value</returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if ( context != null && context.Instance != null && provider != null )
			{
				IWindowsFormsEditorService edSvc = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

				ToolBarCommandInfo tbi = value as ToolBarCommandInfo;

				// A null or foreign value still opens the dialog, starting from a new command.
				if ( tbi == null )
					tbi = new ToolBarCommandInfo();

				if ( edSvc != null )
				{
					ToolBarCommandPanel tbcp = new ToolBarCommandPanel();
					tbcp.WP(tbi);
					Form dialog = new Form();
					dialog.Controls.Add(tbcp);
					dialog.AcceptButton = tbcp.ButtonOK;
					dialog.CancelButton = tbcp.ButtonCancel;
					// Sizes the form so the panel's client area fits inside a Fixed3D border and
					// caption: the panel size plus four border widths across, and four border
					// heights plus the caption height down.
					dialog.Size = new Size( tbcp.Size.Width + SystemInformation.Border3DSize.Width * 4, tbcp.Size.Height + SystemInformation.Border3DSize.Height * 4 + SystemInformation.CaptionHeight);
					tbcp.Dock = DockStyle.Fill;
					dialog.StartPosition = FormStartPosition.CenterScreen;
					dialog.MinimizeBox = false;
					dialog.MaximizeBox = false;
					dialog.ShowIcon = false;
					dialog.FormBorderStyle = FormBorderStyle.Fixed3D;
					dialog.Text = "Toolbar command";
					edSvc.ShowDialog(dialog);
					// A closed dialog is kept unless the panel reports it was canceled, so only a
					// confirmed edit returns the panel's settings.
					if ( tbcp.Canceled == false )
					{
						// Read the edited settings before disposing the dialog, which also
						// disposes the panel it contains.
						ToolBarCommandInfo info = tbcp.ToolBarCommandInfo;
						dialog.Dispose();
						return info;
					}
					dialog.Dispose();
				}
			}
			// Returning the incoming value unchanged tells the designer that nothing was edited.
			return value;
		}

		/// <summary>
		/// Returns the editor style
		/// </summary>
		/// <param name="context">Protocol context</param>
		/// <returns>Modal representation of editor</returns>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Modal only when editing a real instance; otherwise defer to the base style.
			if ( context != null && context.Instance != null )
			{
				return UITypeEditorEditStyle.Modal;
			}
			return base.GetEditStyle(context);
		}


		#endregion
	}
}
