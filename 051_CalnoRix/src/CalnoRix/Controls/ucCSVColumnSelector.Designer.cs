namespace CalnoRix.Controls
{
    partial class ucCSVColumnSelector
    {
        private System.ComponentModel.IContainer components = null;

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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.pnlIndexColumn = new System.Windows.Forms.Panel();
            this.numIndexColumn = new System.Windows.Forms.NumericUpDown();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.pnlUniqueInfo = new System.Windows.Forms.Panel();
            this.lblUniqueValues = new DevComponents.DotNetBar.LabelX();
            this.pnlRestore = new System.Windows.Forms.Panel();
            this.btnReload = new DevComponents.DotNetBar.ButtonX();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.sxArrayGrid1 = new CalnoRix.Controls.sxArrayGrid();
            this.pnlIndexColumn.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numIndexColumn)).BeginInit();
            this.pnlUniqueInfo.SuspendLayout();
            this.pnlRestore.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sxArrayGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlIndexColumn
            // 
            this.pnlIndexColumn.Controls.Add(this.numIndexColumn);
            this.pnlIndexColumn.Controls.Add(this.labelX1);
            this.pnlIndexColumn.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlIndexColumn.Location = new System.Drawing.Point(0, 0);
            this.pnlIndexColumn.Name = "pnlIndexColumn";
            this.pnlIndexColumn.Padding = new System.Windows.Forms.Padding(3);
            this.pnlIndexColumn.Size = new System.Drawing.Size(513, 30);
            this.pnlIndexColumn.TabIndex = 1;
            // 
            // numIndexColumn
            // 
            this.numIndexColumn.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.numIndexColumn.Dock = System.Windows.Forms.DockStyle.Left;
            this.numIndexColumn.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.numIndexColumn.Location = new System.Drawing.Point(124, 3);
            this.numIndexColumn.Name = "numIndexColumn";
            this.numIndexColumn.Size = new System.Drawing.Size(70, 23);
            this.numIndexColumn.TabIndex = 3;
            this.numIndexColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numIndexColumn.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numIndexColumn.ValueChanged += new System.EventHandler(this.numIndexColumn_ValueChanged);
            // 
            // labelX1
            // 
            this.labelX1.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelX1.Location = new System.Drawing.Point(3, 3);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(121, 24);
            this.labelX1.TabIndex = 2;
            this.labelX1.Text = "Column Number:";
            // 
            // pnlUniqueInfo
            // 
            this.pnlUniqueInfo.Controls.Add(this.lblUniqueValues);
            this.pnlUniqueInfo.Controls.Add(this.pnlRestore);
            this.pnlUniqueInfo.Controls.Add(this.pictureBox1);
            this.pnlUniqueInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlUniqueInfo.Location = new System.Drawing.Point(0, 381);
            this.pnlUniqueInfo.Name = "pnlUniqueInfo";
            this.pnlUniqueInfo.Padding = new System.Windows.Forms.Padding(3);
            this.pnlUniqueInfo.Size = new System.Drawing.Size(513, 44);
            this.pnlUniqueInfo.TabIndex = 3;
            // 
            // lblUniqueValues
            // 
            this.lblUniqueValues.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblUniqueValues.Location = new System.Drawing.Point(27, 3);
            this.lblUniqueValues.Name = "lblUniqueValues";
            this.lblUniqueValues.PaddingBottom = 3;
            this.lblUniqueValues.PaddingLeft = 3;
            this.lblUniqueValues.PaddingRight = 3;
            this.lblUniqueValues.PaddingTop = 3;
            this.lblUniqueValues.SingleLineColor = System.Drawing.Color.Transparent;
            this.lblUniqueValues.Size = new System.Drawing.Size(483, 38);
            this.lblUniqueValues.TabIndex = 2;
            this.lblUniqueValues.WordWrap = true;
            this.lblUniqueValues.MouseLeave += new System.EventHandler(this.lblUniqueValues_MouseLeave);
            this.lblUniqueValues.Click += new System.EventHandler(this.lblUniqueValues_Click);
            this.lblUniqueValues.MouseEnter += new System.EventHandler(this.lblUniqueValues_MouseEnter);
            // 
            // pnlRestore
            // 
            this.pnlRestore.Controls.Add(this.btnReload);
            this.pnlRestore.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlRestore.Location = new System.Drawing.Point(510, 3);
            this.pnlRestore.Name = "pnlRestore";
            this.pnlRestore.Size = new System.Drawing.Size(0, 38);
            this.pnlRestore.TabIndex = 4;
            // 
            // btnReload
            // 
            this.btnReload.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnReload.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnReload.Image = global::Scheduling.AppResources.Refresh16;
            this.btnReload.Location = new System.Drawing.Point(3, 12);
            this.btnReload.Name = "btnReload";
            this.btnReload.Size = new System.Drawing.Size(75, 23);
            this.btnReload.TabIndex = 0;
            this.btnReload.Text = "Reload";
            this.btnReload.Click += new System.EventHandler(this.btnReload_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictureBox1.Location = new System.Drawing.Point(3, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(24, 38);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // sxArrayGrid1
            // 
            this.sxArrayGrid1.AllowUserToAddRows = false;
            this.sxArrayGrid1.AllowUserToDeleteRows = false;
            this.sxArrayGrid1.BackgroundColor = System.Drawing.Color.Silver;
            this.sxArrayGrid1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.sxArrayGrid1.ColumnHeadersVisible = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.sxArrayGrid1.DefaultCellStyle = dataGridViewCellStyle1;
            this.sxArrayGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sxArrayGrid1.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(215)))), ((int)(((byte)(229)))));
            this.sxArrayGrid1.Location = new System.Drawing.Point(0, 30);
            this.sxArrayGrid1.Name = "sxArrayGrid1";
            this.sxArrayGrid1.ReadOnly = true;
            this.sxArrayGrid1.RowHeadersVisible = false;
            this.sxArrayGrid1.Size = new System.Drawing.Size(513, 351);
            this.sxArrayGrid1.TabIndex = 2;
            // 
            // ucCSVColumnSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sxArrayGrid1);
            this.Controls.Add(this.pnlIndexColumn);
            this.Controls.Add(this.pnlUniqueInfo);
            this.Name = "ucCSVColumnSelector";
            this.Size = new System.Drawing.Size(513, 425);
            this.pnlIndexColumn.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numIndexColumn)).EndInit();
            this.pnlUniqueInfo.ResumeLayout(false);
            this.pnlRestore.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sxArrayGrid1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlIndexColumn;
        private System.Windows.Forms.NumericUpDown numIndexColumn;
        private DevComponents.DotNetBar.LabelX labelX1;
        private sxArrayGrid sxArrayGrid1;
        private System.Windows.Forms.Panel pnlUniqueInfo;
        private DevComponents.DotNetBar.LabelX lblUniqueValues;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Panel pnlRestore;
        private DevComponents.DotNetBar.ButtonX btnReload;
    }
}
