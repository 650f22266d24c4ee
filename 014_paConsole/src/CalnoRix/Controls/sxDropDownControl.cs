using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace CalnoRix.Controls
{
    /// <summary>
    /// A combo-like control: its anchor (the top AnchorSize of it) shows InnerText and Image, and a
    /// click on it drops down the control given to InitializeDropDown under it.
    /// </summary>
    public class sxDropDownControl : UserControl
    {
        public enum eDockSide
        {
            Left,
            Right,
            Center
        }

        public enum eDropState
        {
            Closed,
            Closing,
            Dropping,
            Dropped
        }

        private ToolStripDropDown dropContainer;
        private Control dropDownItem;
        private Size anchorSize = new Size(121, 21);
        private string innerText = string.Empty;
        private Image image;

        public sxDropDownControl()
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public eDockSide DockSide { get; set; }

        public eDropState DropState { get; private set; }

        public int DropDownWidth { get; set; }

        /// <summary>
        /// The component that hosts this control (for example a column header), when it has one.
        /// </summary>
        public object ContainingComponent { get; set; }

        public Size AnchorSize
        {
            get { return this.anchorSize; }
            set { this.anchorSize = value; this.Invalidate(); }
        }

        /// <summary>
        /// The anchor's inside, left of its drop-down arrow.
        /// </summary>
        public Rectangle AnchorClientBounds
        {
            get { return new Rectangle(2, 2, this.anchorSize.Width - 21, this.anchorSize.Height - 4); }
        }

        public string InnerText
        {
            get { return this.innerText; }
            set { this.innerText = value ?? string.Empty; this.Invalidate(); }
        }

        public Image Image
        {
            get { return this.image; }
            set { this.image = value; this.Invalidate(); }
        }

        /// <summary>
        /// Takes the control that drops down; it leaves this control's children.
        /// </summary>
        public void InitializeDropDown(Control dropDownItem)
        {
            if (this.dropContainer != null)
            {
                throw new InvalidOperationException("The drop down is already set.");
            }

            this.dropDownItem = dropDownItem;
            this.Controls.Remove(dropDownItem);
            ToolStripControlHost host = new ToolStripControlHost(dropDownItem) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false };
            this.dropContainer = new ToolStripDropDown { Padding = Padding.Empty, AutoClose = true };
            this.dropContainer.Items.Add(host);
            this.dropContainer.Closing += (s, e) => this.DropState = eDropState.Closing;
            this.dropContainer.Closed += (s, e) =>
            {
                this.DropState = eDropState.Closed;
                this.Invalidate();
            };
        }

        public void OpenDropDown()
        {
            if (this.dropContainer == null || this.DropState != eDropState.Closed)
            {
                return;
            }

            this.DropState = eDropState.Dropping;
            int width = this.DropDownWidth > 0 ? this.DropDownWidth : this.anchorSize.Width;
            this.dropDownItem.Width = width;
            this.dropContainer.Items[0].Size = this.dropDownItem.Size;
            int x = this.DockSide == eDockSide.Right ? this.anchorSize.Width - width
                : this.DockSide == eDockSide.Center ? (this.anchorSize.Width - width) / 2 : 0;
            this.dropContainer.Show(this, new Point(x, this.anchorSize.Height));
            this.DropState = eDropState.Dropped;
        }

        public void CloseDropDown()
        {
            if (this.dropContainer != null && this.DropState == eDropState.Dropped)
            {
                this.dropContainer.Close();
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (new Rectangle(Point.Empty, this.anchorSize).Contains(e.Location))
            {
                if (this.DropState == eDropState.Closed)
                {
                    this.OpenDropDown();
                }
                else
                {
                    this.CloseDropDown();
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle anchor = new Rectangle(Point.Empty, this.anchorSize);
            if (ComboBoxRenderer.IsSupported)
            {
                ComboBoxRenderer.DrawTextBox(e.Graphics, anchor, this.Enabled ? ComboBoxState.Normal : ComboBoxState.Disabled);
                ComboBoxRenderer.DrawDropDownButton(e.Graphics, new Rectangle(anchor.Right - 19, anchor.Top + 1, 18, anchor.Height - 2),
                    this.Enabled ? ComboBoxState.Normal : ComboBoxState.Disabled);
            }
            else
            {
                ControlPaint.DrawBorder3D(e.Graphics, anchor, Border3DStyle.Sunken);
                ControlPaint.DrawComboButton(e.Graphics, new Rectangle(anchor.Right - 19, anchor.Top + 2, 17, anchor.Height - 4),
                    this.Enabled ? ButtonState.Normal : ButtonState.Inactive);
            }

            Rectangle textBounds = this.AnchorClientBounds;
            if (this.image != null)
            {
                e.Graphics.DrawImage(this.image, textBounds.X, textBounds.Y + (textBounds.Height - this.image.Height) / 2);
                textBounds.X += this.image.Width + 2;
                textBounds.Width -= this.image.Width + 2;
            }
            TextRenderer.DrawText(e.Graphics, this.innerText, this.Font, textBounds, this.Enabled ? this.ForeColor : SystemColors.GrayText,
                TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }
}
