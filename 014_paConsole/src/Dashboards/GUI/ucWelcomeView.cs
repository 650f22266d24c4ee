/*
 * Shows a centered text prompt over a patterned background panel. Clicks on the background panel,
 * the table layout or the label all raise the single LabelClicked event. LabelText reads and
 * writes the label directly, starting from "Click to fetch data".
 */
using System.ComponentModel;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using CalnoRix.Controls.Transparent;
using System.Drawing;

namespace Dashboards.GUI
{
    public class ucWelcomeView : UserControl
    {
        #region Event
        public event System.EventHandler LabelClicked;
        /// <summary>
        /// Raises LabelClicked with empty args; the null check covers the case where nobody has
        /// subscribed.
        /// </summary>
        private void OnLabelClicked()
        {
            if (null != LabelClicked)
                LabelClicked(this, System.EventArgs.Empty);
        }
        #endregion Event
        #region Property
        public string LabelText

        {
            get
            {
                return this.lblText.Text;
            }
            set
            {
                // An empty or null value is assigned at once, which clears the label.
                if (string.IsNullOrEmpty(value))
                {
                    this.lblText.Text = value;
                    return;
                }
                // When the label is currently empty, any new value is assigned without comparing.
                if (string.IsNullOrEmpty(this.lblText.Text))
                {
                    this.lblText.Text = value;
                    return;
                }
                // Otherwise, identical text is skipped; for example, setting "Loading" twice
                // changes the label only once.
                if (string.Compare(value, this.lblText.Text) == 0)
                    return;

                this.lblText.Text = value;

            }
        }
        #endregion Property
        #region CTOR

        public ucWelcomeView()
        {
            InitializeComponent();
        }
        #endregion CTOR

        /// <summary>
        /// Wired to panel2's Click; like the two handlers below, it funnels into OnLabelClicked.
        /// </summary>
        private void OnLabelClick(object sender, System.EventArgs e)
        {
            OnLabelClicked();
        }

        private void TextLabelClick(object sender, System.EventArgs e)
        {
            OnLabelClicked();
        }

        private void UcWelcomeView_Click(object sender, System.EventArgs e)
        {
            OnLabelClicked();
        }

        #region Designer

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucWelcomeView));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.panel2 = new DevComponents.DotNetBar.PanelEx();
            this.transparentTableLayoutPanel2 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.lblText = new DevComponents.DotNetBar.LabelX();
            this.panel2.SuspendLayout();
            this.transparentTableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "mstsc-16.png");
            // 
            // panel2
            // 
            this.panel2.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panel2.Controls.Add(this.transparentTableLayoutPanel2);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel1";
            this.panel2.Size = new System.Drawing.Size(550, 550);
            this.panel2.Style.BackgroundImage = global::paConsole.UI.Properties.Resources.pat1;
            this.panel2.Style.BackgroundImagePosition = DevComponents.DotNetBar.eBackgroundImagePosition.Center;
            this.panel2.TabIndex = 3;
            this.panel2.Click += new System.EventHandler(this.OnLabelClick);
            // 
            // transparentTableLayoutPanel2
            // 
            this.transparentTableLayoutPanel2.BackColor = System.Drawing.Color.Transparent;
            this.transparentTableLayoutPanel2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.transparentTableLayoutPanel2.ColumnCount = 3;
            this.transparentTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 187F));
            this.transparentTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.transparentTableLayoutPanel2.Controls.Add(this.lblText, 1, 1);
            this.transparentTableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.transparentTableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.transparentTableLayoutPanel2.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel2.RowCount = 3;
            this.transparentTableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.transparentTableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel2.Size = new System.Drawing.Size(550, 550);
            this.transparentTableLayoutPanel2.TabIndex = 1;
            this.transparentTableLayoutPanel2.Click += new System.EventHandler(this.UcWelcomeView_Click);
            // 
            // lblText
            // 
            this.lblText.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblText.Font = new System.Drawing.Font("Microsoft Sans Serif", 17F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblText.ForeColor = System.Drawing.Color.DimGray;
            this.lblText.Location = new System.Drawing.Point(184, 261);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(181, 27);
            this.lblText.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.lblText.TabIndex = 1;
            this.lblText.Text = "Click to fetch data";
            this.lblText.Click += new System.EventHandler(this.TextLabelClick);
            // 
            // ucWelcomeView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panel2);
            this.Name = "ucWelcomeView";
            this.Size = new System.Drawing.Size(550, 550);
            this.panel2.ResumeLayout(false);
            this.transparentTableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion Component Designer generated code

        #endregion Designer

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Fills panel2 and centers lblText in a fixed middle cell, 187 wide and 33 high, between
        /// rows and columns that split the remaining space in half.
        /// </summary>
        private TransparentTableLayoutPanel transparentTableLayoutPanel2;
        private PanelEx panel2;
        private LabelX lblText;
        private ImageList imageList1;

    }
}
