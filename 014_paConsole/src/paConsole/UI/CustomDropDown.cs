/*
 * Shows a content control as a borderless popup form placed relative to an owner control, and
 * closes it when the user clicks or types elsewhere. The static ShowDropDown builds an instance,
 * keeps it as the current popup, and clears that reference on FormClosed. The instance
 * ShowDropDown stores the owner and offset, positions the form, hooks the owner form's Move and
 * the owner's Disposed, and then shows the form as an owned window. OnLoad re-aligns the form,
 * applies the content size and registers the form as an application message filter, and
 * OnFormClosing removes the hooks and the filter.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Metro;
using CalnoRix.Windows;
using log4net;

namespace paConsole.UI {
    public class CustomDropDown : MetroForm, IMessageFilter {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private IContainer components = null;

        public CustomDropDown() {
            InitializeComponent();
        }

        public CustomDropDown(Control content)
            : this() {
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            // The content's size is read before the content is docked, because after Dock = Fill
            // it follows the form's size; the saved size later sets the form size in OnLoad and
            // drives the screen-edge clamping.
            this.contentSize = content.Size;
            this.contentControl = content;
            this.contentControl.Dock = DockStyle.Fill;
            this.Controls.Add(content);
        }


        /// <summary>
        /// _owner and _form are set only by the instance ShowDropDown; AlignLocation and
        /// OnFormClosing dereference them, so that method must run before the form loads or closes.
        /// </summary>
        private Control _owner;
        private Control contentControl;
        private Point _relativeLocation;
        Form _form;
        private Size contentSize;
        /// <summary>
        /// Offset from the owner's top-left corner in owner client coordinates, converted to screen
        /// coordinates on each alignment.
        /// </summary>
        public Point RelativeLocation {
            get {
                return _relativeLocation;
            }
        }
        public void ShowDropDown(Control owner, Point p) {
            _relativeLocation = p;
            _owner = owner;
            AlignLocation();
            _form = owner.FindForm();
            // Following the owner's form keeps the popup attached when the window is dragged, and
            // the owner's disposal closes the popup.
            _form.Move += _owner_Form_Move;
            _owner.Disposed += _owner_Disposed;
            // Passing the owner makes the popup an owned top-level window, so it stays above the
            // owner's form.
            this.Show(owner);
            this.Invalidate();
        }

        /// <summary>
        /// Unsubscribing stops the owner's form and control from keeping references to a closed
        /// popup, and removing the filter stops further message checks.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e) {
            base.OnFormClosing(e);
            _form.Move -= _owner_Form_Move;
            _owner.Disposed -= _owner_Disposed;
            Application.RemoveMessageFilter(this);
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            AlignLocation();
            // An empty content size, as left by the parameterless constructor, keeps the size set
            // by InitializeComponent.
            this.Size = contentSize.IsEmpty ? this.Size : contentSize;
            Application.AddMessageFilter(this);
        }

        private void AlignLocation() {
            Point p = _owner.PointToScreen(_relativeLocation);
            GetDropdownPosition(ref p);
            this.Location = p;
        }

        /// <summary>
        /// Shifts the point left and up just enough for the content to fit inside the working area
        /// of the owner's screen; it never moves the point right or down. Example: a working-area
        /// right edge of 1920, X of 1800 and width of 200 give dx = -80, so X becomes 1720. Any
        /// exception leaves the point as adjusted so far.
        /// </summary>
        private void GetDropdownPosition(ref Point ddPosition) {
            try {
                Screen theScreen = Screen.FromControl(_owner);
                if (theScreen == null) return;

                //calc distance from right screen border
                int dx = theScreen.WorkingArea.Right - (ddPosition.X + contentSize.Width);
                if (dx < 0)
                    ddPosition.X = ddPosition.X + dx;

                //calc distance from bottom screen border
                int dy = theScreen.WorkingArea.Bottom - (ddPosition.Y + contentSize.Height);
                if (dy < 0)
                    ddPosition.Y = ddPosition.Y + dy;
            }
            catch (Exception) { }

            return;
        }

        private void _owner_Disposed(object sender, EventArgs e) {
            this.Close();
        }

        private void _owner_Form_Move(object sender, EventArgs e) {
            AlignLocation();
        }

        #region IMessageFilter Members

        /// <summary>
        /// Messages are never consumed, because the method always returns false and only decides
        /// whether to close. A listened-for key or mouse message closes the popup when the popup is
        /// not the active form and the message's target does not belong to the popup; input inside
        /// the popup passes through. Failures, including those from logging, are caught and logged
        /// so the message loop keeps running.
        /// </summary>
        public bool PreFilterMessage(ref Message m) {
            try {
                if (ListenedMessage(ref m) && this.Visible) {
                    if (Form.ActiveForm == null || !Form.ActiveForm.Equals(this)) {
                        Control c = Control.FromHandle(m.HWnd);
                        if (c != null && c.FindForm() == this) return false;
                        try {
                            log.WarnFormat("In CustomDropDown - PreFilterMessage. Owner control {0}, content {1}, msg {2}", _owner.ToString(), contentControl.ToString(), m);
                        }
                        catch { }
                        this.Close();
                    }
                }
            }
            catch (Exception ex) {
                try {
                    log.WarnFormat("In CustomDropDown - PreFilterMessage. Owner control {0}, content {1}, msg {2}, Error: {3}", _owner.ToString(), contentControl.ToString(), m, ex.Message);
                }
                catch (Exception ex2) {
                    log.Error("Error in CustomDropDown", ex2);
                }
            }
            return false;
        }

        /// <summary>
        /// Only key presses and releases, button downs, double clicks and the wheel count; mouse
        /// moves and button-ups do not, so hovering or releasing over other windows leaves the
        /// popup open. Messages with no target window are skipped.
        /// </summary>
        bool ListenedMessage(ref Message m) {
            if (m.HWnd == IntPtr.Zero) return false;
            WindowMessages msg = (WindowMessages)m.Msg;
            switch (msg) {
                case WindowMessages.KEYDOWN:
                case WindowMessages.KEYUP:
                case WindowMessages.LBUTTONDOWN:
                case WindowMessages.LBUTTONDBLCLK:
                case WindowMessages.RBUTTONDOWN:
                case WindowMessages.RBUTTONDBLCLK:
                case WindowMessages.MBUTTONDOWN:
                case WindowMessages.MBUTTONDBLCLK:
                case WindowMessages.MOUSEWHEEL:
                    return true;
                default:
                    return false;
            }
        }

        bool IgnoreMessage(ref Message m) {
            if (m.HWnd == IntPtr.Zero) return true;
            WindowMessages msg = (WindowMessages)m.Msg;

            if (m.Msg == 0xFB83) {
                return true;
            }

            switch (msg) {
                case WindowMessages.PAINT:
                case WindowMessages.TIMER:
                case WindowMessages.SYSTIMER:
                case WindowMessages.MOUSEFIRST:
                case WindowMessages.LBUTTONUP:
                case WindowMessages.MOUSELEAVE:
                    return true;
                default:
                    return false;
            }
        }

        #endregion

        /// <summary>
        /// Single static slot for the popup opened through the static ShowDropDown; FormClosed
        /// resets it to null.
        /// </summary>
        private static CustomDropDown _currentForm;
        public static CustomDropDown Current {
            get {
                return _currentForm;
            }
        }

        public Control Content {
            get {
                return contentControl;
            }
        }

        public static void ShowDropDown(Control content, Control owner, Point relativeLocation) {
            try {
                _currentForm = new CustomDropDown(content);
                _currentForm.FormClosed += new FormClosedEventHandler(MessageFilterForm_FormClosed);
                _currentForm.ShowDropDown(owner, relativeLocation);
            }
            catch (Exception ex) {
                log.Error("Error during ShowDropDown.", ex);
                throw ex;
            }

        }

        static void MessageFilterForm_FormClosed(object sender, FormClosedEventArgs e) {
            _currentForm = null;
        }

        public static bool IsShowingDropDown {
            get {
                return (_currentForm != null) && !_currentForm.IsDisposed;
            }
        }

        /// <summary>
        /// Closes and disposes the current popup if it is live, then clears the slot; errors are
        /// logged and not rethrown.
        /// </summary>
        public static void CloseDropdown() {
            try {
                CustomDropDown d = _currentForm;
                if (d != null && !d.IsDisposed) {
                    d.Close();
                    d.Dispose();
                }
                _currentForm = null;
            }
            catch (Exception ex) {
                log.Error("Error during CloseDropdown.", ex);
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // CustomDropDown
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ClientSize = new Size(284, 262);
            this.ControlBox = false;
            this.DoubleBuffered = true;
            this.ForeColor = Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "CustomDropDown";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
    }
}
