using System.Windows.Forms;
using System.Drawing;
using DevComponents.DotNetBar;

using CalnoRix.Controls.Transparent;

using UserManagement.OfflineFile;
using UserManagement.DataContracts;
namespace paConsole.UI.WebService.GUI.LogInWizardEx
{
    partial class ucOfflineUserData
    {
        private System.ComponentModel.IContainer components = null;

        private TransparentTableLayoutPanel transparentTableLayoutPanel1;
        private LabelX m_lblEmail;
        private LabelX m_lblUserName;
        private LabelX m_lblEmailHeader;
        private LabelX m_lblUserNameHeader;
        private LabelX m_lblExpirationDateHeader;
        private LabelX m_lblOrganizationNameHeader;
        private LabelX m_lblFirstNameHeader;
        private LabelX m_lblExpirationDate;
        private LabelX m_lblOrganizationName;
        private LabelX m_lblLastName;
        private LabelX m_lblFirstName;
        private LabelX m_lblMobileNumberHeader;
        private LabelX m_lblLastNameHeader;
        private LabelX m_lblMobileNumber;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.m_lblEmail = new LabelX();
            this.m_lblUserName = new LabelX();
            this.m_lblEmailHeader = new LabelX();
            this.m_lblUserNameHeader = new LabelX();
            this.m_lblExpirationDateHeader = new LabelX();
            this.m_lblOrganizationNameHeader = new LabelX();
            this.m_lblLastNameHeader = new LabelX();
            this.m_lblFirstNameHeader = new LabelX();
            this.m_lblMobileNumberHeader = new LabelX();
            this.m_lblExpirationDate = new LabelX();
            this.m_lblOrganizationName = new LabelX();
            this.m_lblLastName = new LabelX();
            this.m_lblFirstName = new LabelX();
            this.m_lblMobileNumber = new LabelX();
            this.transparentTableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // transparentTableLayoutPanel1
            this.transparentTableLayoutPanel1.ColumnCount = 3;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 141F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.Controls.Add(this.m_lblEmail, 2, 3);
            this.transparentTableLayoutPanel1.Controls.Add(this.m_lblUserName, 2, 1);
            this.transparentTableLayoutPanel1.Controls.Add(this.m_lblEmailHeader, 1, 3);
            this.transparentTableLayoutPanel1.Controls.Add(this.m_lblUserNameHeader, 1, 1);
            this.transparentTableLayoutPanel1.Controls.Add(this.m_lblExpirationDateHeader, 1, 13);
            this.transparentTableLayoutPanel1.Controls.Add(this.m_lblOrganizationNameHeader, 1, 11);
            this.transparentTableLayoutPanel1.Controls.Add(this.m_lblLastNameHeader, 1, 9);
            this.transparentTableLayoutPanel1.Controls.Add(this.m_lblFirstNameHeader, 1, 7);
            this.transparentTableLayoutPanel1.Controls.Add(this.m_lblMobileNumberHeader, 1, 5);
            this.transparentTableLayoutPanel1.Controls.Add(this.m_lblExpirationDate, 2, 13);
            this.transparentTableLayoutPanel1.Controls.Add(this.m_lblOrganizationName, 2, 11);
            this.transparentTableLayoutPanel1.Controls.Add(this.m_lblLastName, 2, 9);
            this.transparentTableLayoutPanel1.Controls.Add(this.m_lblFirstName, 2, 7);
            this.transparentTableLayoutPanel1.Controls.Add(this.m_lblMobileNumber, 2, 5);
            this.transparentTableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel1.RowCount = 15;
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 2F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 2F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 2F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 2F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 2F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 2F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 2F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 2F));
            this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(811, 195);
            this.transparentTableLayoutPanel1.TabIndex = 27;
            // m_lblEmail
            this.m_lblEmail.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.m_lblEmail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblEmail.Font = new System.Drawing.Font("Arial", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.m_lblEmail.ForeColor = System.Drawing.Color.Black;
            this.m_lblEmail.Location = new System.Drawing.Point(151, 31);
            this.m_lblEmail.Margin = new System.Windows.Forms.Padding(2);
            this.m_lblEmail.Name = "lblEmail";
            this.m_lblEmail.Size = new System.Drawing.Size(658, 21);
            this.m_lblEmail.TabIndex = 27;
            // m_lblUserName
            this.m_lblUserName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.m_lblUserName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblUserName.Font = new System.Drawing.Font("Arial", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.m_lblUserName.ForeColor = System.Drawing.Color.Black;
            this.m_lblUserName.Location = new System.Drawing.Point(151, 4);
            this.m_lblUserName.Margin = new System.Windows.Forms.Padding(2);
            this.m_lblUserName.Name = "lblUserName";
            this.m_lblUserName.Size = new System.Drawing.Size(658, 21);
            this.m_lblUserName.TabIndex = 26;
            // m_lblEmailHeader
            this.m_lblEmailHeader.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.m_lblEmailHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblEmailHeader.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblEmailHeader.ForeColor = System.Drawing.Color.Black;
            this.m_lblEmailHeader.Location = new System.Drawing.Point(10, 31);
            this.m_lblEmailHeader.Margin = new System.Windows.Forms.Padding(2);
            this.m_lblEmailHeader.Name = "labelX4";
            this.m_lblEmailHeader.Size = new System.Drawing.Size(137, 21);
            this.m_lblEmailHeader.TabIndex = 24;
            this.m_lblEmailHeader.Text = "Email:";
            this.m_lblEmailHeader.TextAlignment = System.Drawing.StringAlignment.Far;
            // m_lblUserNameHeader
            this.m_lblUserNameHeader.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.m_lblUserNameHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblUserNameHeader.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblUserNameHeader.ForeColor = System.Drawing.Color.Black;
            this.m_lblUserNameHeader.Location = new System.Drawing.Point(10, 4);
            this.m_lblUserNameHeader.Margin = new System.Windows.Forms.Padding(2);
            this.m_lblUserNameHeader.Name = "labelX3";
            this.m_lblUserNameHeader.Size = new System.Drawing.Size(137, 21);
            this.m_lblUserNameHeader.TabIndex = 23;
            this.m_lblUserNameHeader.Text = "User Name:";
            this.m_lblUserNameHeader.TextAlignment = System.Drawing.StringAlignment.Far;
            // m_lblExpirationDateHeader
            this.m_lblExpirationDateHeader.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.m_lblExpirationDateHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblExpirationDateHeader.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblExpirationDateHeader.ForeColor = System.Drawing.Color.Black;
            this.m_lblExpirationDateHeader.Location = new System.Drawing.Point(10, 166);
            this.m_lblExpirationDateHeader.Margin = new System.Windows.Forms.Padding(2);
            this.m_lblExpirationDateHeader.Name = "lblExpirationDateHeader";
            this.m_lblExpirationDateHeader.Size = new System.Drawing.Size(137, 21);
            this.m_lblExpirationDateHeader.TabIndex = 31;
            this.m_lblExpirationDateHeader.Text = "Expiration Date:";
            this.m_lblExpirationDateHeader.TextAlignment = System.Drawing.StringAlignment.Far;
            // m_lblOrganizationNameHeader
            this.m_lblOrganizationNameHeader.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.m_lblOrganizationNameHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblOrganizationNameHeader.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblOrganizationNameHeader.ForeColor = System.Drawing.Color.Black;
            this.m_lblOrganizationNameHeader.Location = new System.Drawing.Point(10, 139);
            this.m_lblOrganizationNameHeader.Margin = new System.Windows.Forms.Padding(2);
            this.m_lblOrganizationNameHeader.Name = "labelX7";
            this.m_lblOrganizationNameHeader.Size = new System.Drawing.Size(137, 21);
            this.m_lblOrganizationNameHeader.TabIndex = 21;
            this.m_lblOrganizationNameHeader.Text = "Organization Name:";
            this.m_lblOrganizationNameHeader.TextAlignment = System.Drawing.StringAlignment.Far;
            // m_lblLastNameHeader
            this.m_lblLastNameHeader.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.m_lblLastNameHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblLastNameHeader.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblLastNameHeader.ForeColor = System.Drawing.Color.Black;
            this.m_lblLastNameHeader.Location = new System.Drawing.Point(10, 112);
            this.m_lblLastNameHeader.Margin = new System.Windows.Forms.Padding(2);
            this.m_lblLastNameHeader.Name = "labelX6";
            this.m_lblLastNameHeader.Size = new System.Drawing.Size(137, 21);
            this.m_lblLastNameHeader.TabIndex = 20;
            this.m_lblLastNameHeader.Text = "Last Name:";
            this.m_lblLastNameHeader.TextAlignment = System.Drawing.StringAlignment.Far;
            // m_lblFirstNameHeader
            this.m_lblFirstNameHeader.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.m_lblFirstNameHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblFirstNameHeader.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblFirstNameHeader.ForeColor = System.Drawing.Color.Black;
            this.m_lblFirstNameHeader.Location = new System.Drawing.Point(10, 85);
            this.m_lblFirstNameHeader.Margin = new System.Windows.Forms.Padding(2);
            this.m_lblFirstNameHeader.Name = "labelX5";
            this.m_lblFirstNameHeader.Size = new System.Drawing.Size(137, 21);
            this.m_lblFirstNameHeader.TabIndex = 25;
            this.m_lblFirstNameHeader.Text = "First Name:";
            this.m_lblFirstNameHeader.TextAlignment = System.Drawing.StringAlignment.Far;
            // m_lblMobileNumberHeader
            this.m_lblMobileNumberHeader.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.m_lblMobileNumberHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblMobileNumberHeader.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblMobileNumberHeader.ForeColor = System.Drawing.Color.Black;
            this.m_lblMobileNumberHeader.Location = new System.Drawing.Point(10, 58);
            this.m_lblMobileNumberHeader.Margin = new System.Windows.Forms.Padding(2);
            this.m_lblMobileNumberHeader.Name = "labelX1";
            this.m_lblMobileNumberHeader.Size = new System.Drawing.Size(137, 21);
            this.m_lblMobileNumberHeader.TabIndex = 33;
            this.m_lblMobileNumberHeader.Text = "Mobile Number:";
            this.m_lblMobileNumberHeader.TextAlignment = System.Drawing.StringAlignment.Far;
            // m_lblExpirationDate
            this.m_lblExpirationDate.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.m_lblExpirationDate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblExpirationDate.Font = new System.Drawing.Font("Arial", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.m_lblExpirationDate.ForeColor = System.Drawing.Color.Black;
            this.m_lblExpirationDate.Location = new System.Drawing.Point(151, 166);
            this.m_lblExpirationDate.Margin = new System.Windows.Forms.Padding(2);
            this.m_lblExpirationDate.Name = "lblExpirationDate";
            this.m_lblExpirationDate.Size = new System.Drawing.Size(658, 21);
            this.m_lblExpirationDate.TabIndex = 32;
            // m_lblOrganizationName
            this.m_lblOrganizationName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.m_lblOrganizationName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblOrganizationName.Font = new System.Drawing.Font("Arial", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.m_lblOrganizationName.ForeColor = System.Drawing.Color.Black;
            this.m_lblOrganizationName.Location = new System.Drawing.Point(151, 139);
            this.m_lblOrganizationName.Margin = new System.Windows.Forms.Padding(2);
            this.m_lblOrganizationName.Name = "lblOrganizationName";
            this.m_lblOrganizationName.Size = new System.Drawing.Size(658, 21);
            this.m_lblOrganizationName.TabIndex = 30;
            // m_lblLastName
            this.m_lblLastName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.m_lblLastName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblLastName.Font = new System.Drawing.Font("Arial", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.m_lblLastName.ForeColor = System.Drawing.Color.Black;
            this.m_lblLastName.Location = new System.Drawing.Point(151, 112);
            this.m_lblLastName.Margin = new System.Windows.Forms.Padding(2);
            this.m_lblLastName.Name = "lblLastName";
            this.m_lblLastName.Size = new System.Drawing.Size(658, 21);
            this.m_lblLastName.TabIndex = 29;
            // m_lblFirstName
            this.m_lblFirstName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.m_lblFirstName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblFirstName.Font = new System.Drawing.Font("Arial", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.m_lblFirstName.ForeColor = System.Drawing.Color.Black;
            this.m_lblFirstName.Location = new System.Drawing.Point(151, 85);
            this.m_lblFirstName.Margin = new System.Windows.Forms.Padding(2);
            this.m_lblFirstName.Name = "lblFirstName";
            this.m_lblFirstName.Size = new System.Drawing.Size(658, 21);
            this.m_lblFirstName.TabIndex = 28;
            // m_lblMobileNumber
            this.m_lblMobileNumber.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.m_lblMobileNumber.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblMobileNumber.Font = new System.Drawing.Font("Arial", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.m_lblMobileNumber.ForeColor = System.Drawing.Color.Black;
            this.m_lblMobileNumber.Location = new System.Drawing.Point(151, 58);
            this.m_lblMobileNumber.Margin = new System.Windows.Forms.Padding(2);
            this.m_lblMobileNumber.Name = "LblMobileNumber";
            this.m_lblMobileNumber.Size = new System.Drawing.Size(658, 21);
            this.m_lblMobileNumber.TabIndex = 34;
            // ucOfflineUserData
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.transparentTableLayoutPanel1);
            this.Name = "ucOfflineUserData";
            this.Size = new System.Drawing.Size(811, 195);
            this.transparentTableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
