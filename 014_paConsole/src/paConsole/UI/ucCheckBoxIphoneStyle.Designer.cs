namespace paConsole.UI
{
   partial class ucCheckBoxIphoneStyle
   {
      /// <summary> 
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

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

      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         this.labelX1 = new DevComponents.DotNetBar.LabelX();
         this.sxSwitchButton1 = new sxSwitchButton();
         this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
         this.transparentTableLayoutPanel1.SuspendLayout();
         this.SuspendLayout();
         // 
         // labelX1
         // 
         this.labelX1.AutoSize = true;
         this.labelX1.BackColor = System.Drawing.Color.Transparent;
         // 
         // 
         // 
         this.labelX1.BackgroundStyle.Class = "";
         this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
         this.labelX1.Location = new System.Drawing.Point(3, 3);
         this.labelX1.Name = "labelX1";
         this.labelX1.Size = new System.Drawing.Size(71, 15);
         this.labelX1.TabIndex = 3;
         this.labelX1.Text = "Your text here";
         // 
         // sxSwitchButton1
         // 
         this.sxSwitchButton1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
         this.sxSwitchButton1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(243)))), ((int)(((byte)(250)))));
         // 
         // 
         // 
         this.sxSwitchButton1.BackgroundStyle.Class = "";
         this.sxSwitchButton1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
         this.sxSwitchButton1.Location = new System.Drawing.Point(142, 3);
         this.sxSwitchButton1.Name = "autoRefreshEnabled";
         this.sxSwitchButton1.OffText = "O";
         this.sxSwitchButton1.OnBackColor = System.Drawing.Color.DodgerBlue;
         this.sxSwitchButton1.OnText = "I";
         this.sxSwitchButton1.OnTextColor = System.Drawing.Color.White;
         this.sxSwitchButton1.Size = new System.Drawing.Size(56, 19);
         this.sxSwitchButton1.Style = ((DevComponents.DotNetBar.eDotNetBarStyle)(9));
         this.sxSwitchButton1.TabIndex = 2;
         this.sxSwitchButton1.ValueChanged += new System.EventHandler(this.sxSwitchButton1_ValueChanged);
         // 
         // transparentTableLayoutPanel1
         // 
         this.transparentTableLayoutPanel1.ColumnCount = 2;
         this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
         this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 62F));
         this.transparentTableLayoutPanel1.Controls.Add(this.labelX1, 0, 0);
         this.transparentTableLayoutPanel1.Controls.Add(this.sxSwitchButton1, 1, 0);
         this.transparentTableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
         this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
         this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
         this.transparentTableLayoutPanel1.RowCount = 1;
         this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
         this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(201, 27);
         this.transparentTableLayoutPanel1.TabIndex = 4;
         // 
         // ucCheckBoxIphoneStyle
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.BackColor = System.Drawing.Color.Transparent;
         this.Controls.Add(this.transparentTableLayoutPanel1);
         this.Name = "ucCheckBoxIphoneStyle";
         this.Size = new System.Drawing.Size(201, 27);
         this.transparentTableLayoutPanel1.ResumeLayout(false);
         this.transparentTableLayoutPanel1.PerformLayout();
         this.ResumeLayout(false);

      }

      #endregion

      private DevComponents.DotNetBar.LabelX labelX1;
      private sxSwitchButton sxSwitchButton1;
      private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel1;
   }
}
