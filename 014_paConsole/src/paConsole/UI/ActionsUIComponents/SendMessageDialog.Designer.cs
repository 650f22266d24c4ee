using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Instructions;

namespace paConsole.UI.ActionsUIComponents
{
    partial class SendMessageDialog
    {
        private IContainer components;
        private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.LabelX labelX2;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmbIcon;
        private DevComponents.DotNetBar.Controls.TextBoxX txtMessage;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevComponents.DotNetBar.LabelX lblTile;
        private DevComponents.DotNetBar.Controls.TextBoxX txtTitle;

        private void InitializeComponent()
        {
            labelX1 = new DevComponents.DotNetBar.LabelX();
            labelX2 = new DevComponents.DotNetBar.LabelX();
            cmbIcon = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            txtMessage = new DevComponents.DotNetBar.Controls.TextBoxX();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            lblTile = new DevComponents.DotNetBar.LabelX();
            txtTitle = new DevComponents.DotNetBar.Controls.TextBoxX();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            //
            // labelX1
            //
            labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            labelX1.Dock = System.Windows.Forms.DockStyle.Top;
            labelX1.Location = new System.Drawing.Point(3, 33);
            labelX1.Name = "labelX1";
            labelX1.Size = new System.Drawing.Size(74, 22);
            labelX1.TabIndex = 15;
            labelX1.Text = "Message Text:";
            //
            // labelX2
            //
            labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            labelX2.Location = new System.Drawing.Point(3, 263);
            labelX2.Name = "labelX2";
            labelX2.Size = new System.Drawing.Size(27, 22);
            labelX2.TabIndex = 14;
            labelX2.Text = "Icon:";
            //
            // cmbIcon
            //
            cmbIcon.DisplayMember = "Text";
            cmbIcon.Dock = System.Windows.Forms.DockStyle.Fill;
            cmbIcon.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            cmbIcon.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cmbIcon.FormattingEnabled = true;
            cmbIcon.ItemHeight = 14;
            cmbIcon.Location = new System.Drawing.Point(83, 263);
            cmbIcon.Name = "cmbIcon";
            cmbIcon.Size = new System.Drawing.Size(273, 20);
            cmbIcon.TabIndex = 12;
            //
            // txtMessage
            //
            txtMessage.BackColor = System.Drawing.Color.White;
            txtMessage.Border.Class = "TextBoxBorder";
            txtMessage.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            txtMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            txtMessage.ForeColor = System.Drawing.Color.Black;
            txtMessage.Location = new System.Drawing.Point(83, 33);
            txtMessage.Multiline = true;
            txtMessage.Name = "txtMessage";
            txtMessage.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            txtMessage.Size = new System.Drawing.Size(273, 224);
            txtMessage.TabIndex = 11;
            //
            // tableLayoutPanel1
            //
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(lblTile, 0, 0);
            tableLayoutPanel1.Controls.Add(cmbIcon, 1, 2);
            tableLayoutPanel1.Controls.Add(labelX2, 0, 2);
            tableLayoutPanel1.Controls.Add(txtTitle, 1, 0);
            tableLayoutPanel1.Controls.Add(txtMessage, 1, 1);
            tableLayoutPanel1.Controls.Add(labelX1, 0, 1);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 3;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tableLayoutPanel1.Size = new System.Drawing.Size(359, 290);
            tableLayoutPanel1.TabIndex = 16;
            //
            // lblTile
            //
            lblTile.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            lblTile.Dock = System.Windows.Forms.DockStyle.Fill;
            lblTile.Location = new System.Drawing.Point(3, 3);
            lblTile.Name = "lblTile";
            lblTile.Size = new System.Drawing.Size(74, 24);
            lblTile.TabIndex = 13;
            lblTile.Text = "Message Title:";
            //
            // txtTitle
            //
            txtTitle.BackColor = System.Drawing.Color.White;
            txtTitle.Border.Class = "TextBoxBorder";
            txtTitle.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            txtTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            txtTitle.ForeColor = System.Drawing.Color.Black;
            txtTitle.Location = new System.Drawing.Point(83, 3);
            txtTitle.Name = "txtTitle";
            txtTitle.Size = new System.Drawing.Size(273, 20);
            txtTitle.TabIndex = 10;
            //
            // SendMessageDialog
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "SendMessageDialog";
            Size = new System.Drawing.Size(359, 290);
            tableLayoutPanel1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
