using System.ComponentModel;
using System.Windows.Forms;

namespace CalnoRix.ObjectPicker
{
    /// <summary>
    /// A component interface to the Active Directory object picker.
    /// </summary>
	public class ObjectPickerComponent : Component
	{
        /// <summary>
        /// Gets or sets configuration settings for the object picker dialog.
        /// </summary>
		public ObjectPickerSettings Settings { get; set; }
		
        /// <summary>
        /// Initializes the object picker component with the default configuration.
        /// </summary>
		public ObjectPickerComponent()
		{
			InitializeComponent();
			// Settings is created only here. With the container constructor it stays null until
			// assigned.
			Settings = new ObjectPickerSettings();
		}

        /// <summary>
        /// Initializes the object picker component and adds it to a <see cref="System.ComponentModel.IContainer"/>.
        /// </summary>
        /// <param name="container">The <see cref="System.ComponentModel.IContainer"/> to which the component should be added.</param>
		public ObjectPickerComponent(System.ComponentModel.IContainer container)
		{
			// Adding to the container ties this component's disposal to the container.
			container.Add(this);
			InitializeComponent();
		}

        /// <summary>
        /// Displays the object picker dialog.
        /// </summary>
        /// <param name="parent">A <see cref="System.Windows.Forms.Control"/> representing the owner window.</param>
        /// <returns>An array of <see cref="ADObject"/> objects representing the user selections.</returns>
		public ADObject[] ShowDialog(Control parent)
		{
			// Reading Handle creates the owner window's handle if it does not exist yet.
			return ObjectPickerWrapper.ShowDialog(parent.Handle, Settings);
		}

		#region Component Designer generated code
        System.ComponentModel.IContainer components = null;
		
        [System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			if (disposing) if (components != null) components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
            components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
