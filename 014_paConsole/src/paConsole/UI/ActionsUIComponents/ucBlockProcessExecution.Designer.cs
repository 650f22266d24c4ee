using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Instructions;

namespace paConsole.UI.ActionsUIComponents
{
    public partial class ucBlockProcessExecution
    {
        private IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TextBox messageText;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox processNameText;

        private void InitializeComponent()
        {
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            messageText = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            processNameText = new System.Windows.Forms.TextBox();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            //
            // tableLayoutPanel1
            //
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(messageText, 0, 3);
            tableLayoutPanel1.Controls.Add(label1, 0, 0);
            tableLayoutPanel1.Controls.Add(label2, 0, 2);
            tableLayoutPanel1.Controls.Add(processNameText, 0, 1);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 4;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new System.Drawing.Size(201, 174);
            tableLayoutPanel1.TabIndex = 8;
            //
            // messageText
            //
            messageText.Dock = System.Windows.Forms.DockStyle.Fill;
            messageText.Location = new System.Drawing.Point(3, 78);
            messageText.Multiline = true;
            messageText.Name = "messageText";
            messageText.Size = new System.Drawing.Size(195, 93);
            messageText.TabIndex = 12;
            messageText.Text = "The application was disabled by your system administrator.";
            //
            // label1
            //
            label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(3, 6);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(165, 13);
            label1.TabIndex = 9;
            label1.Text = "Process Name (e.g. iexplore.exe):";
            label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // label2
            //
            label2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(3, 56);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(53, 13);
            label2.TabIndex = 11;
            label2.Text = "Message:";
            label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // processNameText
            //
            processNameText.Dock = System.Windows.Forms.DockStyle.Fill;
            processNameText.Location = new System.Drawing.Point(3, 28);
            processNameText.Name = "processNameText";
            processNameText.Size = new System.Drawing.Size(195, 20);
            processNameText.TabIndex = 10;
            //
            // ucBlockProcessExecution
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "ucBlockProcessExecution";
            Size = new System.Drawing.Size(201, 174);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
