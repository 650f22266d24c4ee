using System.ComponentModel;
using System.Windows.Forms;

namespace paConsole.UI.Dialogs
{
    /// <summary>
    /// Keeps the form of its container control usable while that form is shown modally: when the
    /// container becomes visible, its form is enabled again (a modal form opened from a disabled
    /// owner would otherwise stay disabled with it).
    /// </summary>
    public class ModalWindowEnabler : Component
    {
        private ContainerControl containerControl;

        public ModalWindowEnabler()
        {
        }

        public ModalWindowEnabler(IContainer container)
        {
            container.Add(this);
        }

        public ContainerControl ContainerControl
        {
            get { return this.containerControl; }
            set
            {
                if (this.containerControl != null)
                {
                    this.containerControl.VisibleChanged -= this.ContainerControl_VisibleChanged;
                }

                this.containerControl = value;
                if (this.containerControl != null)
                {
                    this.containerControl.VisibleChanged += this.ContainerControl_VisibleChanged;
                }
            }
        }

        private void ContainerControl_VisibleChanged(object sender, System.EventArgs e)
        {
            Form form = this.containerControl.FindForm();
            if (this.containerControl.Visible && form != null && form.Modal && !form.Enabled)
            {
                form.Enabled = true;
            }
        }
    }
}
