/*
 * Borderless form whose only content is an ucIncidentsView docked to fill its 585 by 377 client
 * area. The form's Load handler is empty, so everything shown comes from that control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using paConsole.UI.Incidents;

namespace paConsole.UI.IncidentsViewer.Controls
{
    public class IncidentsControlForm : Form
    {
        private IContainer components;
        private ucIncidentsView ucIncidentsView1;

        public IncidentsControlForm()
        {
            InitializeComponent();
        }


        private void IncidentsControlForm_Load(object sender, EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit Dispose call, not when the
            // finalizer calls in with disposing false.
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ucIncidentsView1 = new ucIncidentsView();
            SuspendLayout();
            // 
            // ucIncidentsView1
            // 
            ucIncidentsView1.Dock = DockStyle.Fill;
            ucIncidentsView1.Location = new Point(0, 0);
            ucIncidentsView1.Name = "ucIncidentsView1";
            ucIncidentsView1.Size = new Size(585, 377);
            ucIncidentsView1.TabIndex = 0;
            // 
            // IncidentsControlForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(585, 377);
            Controls.Add(ucIncidentsView1);
            FormBorderStyle = FormBorderStyle.None;
            Name = "IncidentsControlForm";
            Text = "IncidentsControlForm";
            ResumeLayout(false);
        }
    }
}
