/*
 * Displays a drag image through the Win32 image-list drag API while a data object is dragged, and
 * tracks whether the cursor is over a monitored control. DoDragDrop creates a DragState, asks
 * QueryItemDragImage handlers for a bitmap, and loads it as the only image in ImageListDrag.
 * StartDrag then begins the image drag, with its hotspot at the cursor position relative to the
 * control recorded by Start. VerifyIfIsDraggingOnControl hides the image over that control and
 * shows it elsewhere, acting only when that state changes. CloseCurrentDrag ends the image drag
 * and clears the state, and Dispose calls it when disposing.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using CalnoRix.General;
using CalnoRix.API;

namespace CalnoRix.Controls
{
    public class CustomDragComponent : Component
    {
        #region PInvoke
        [DllImport("user32.dll", SetLastError=true)]
        private static extern IntPtr WindowFromPoint(NativePoint Pnt);
        [DllImport("user32.dll", SetLastError=true)]
        private static extern IntPtr RealChildWindowFromPoint(IntPtr hWndParent, NativePoint Pnt);
        [DllImport("user32.dll", SetLastError = true)]
        private static extern UInt32 GetWindowThreadProcessId(IntPtr hWnd, out UInt32 lpdwProcessId);
        #endregion

        #region Private  
        /// <summary>
        /// Monitored control, set only by Start; its client area gives the drag hotspot origin and
        /// the region tested by VerifyIfIsDraggingOnControl.
        /// </summary>
        private Control _Control;
        private bool _IgnoreMonitoredControl = true;
        private ImageList _ImageListDrag;
        /// <summary>
        /// Null while no drag is in progress; DoDragDrop creates it and CloseCurrentDrag clears it.
        /// </summary>
        private DragState _Operation;
        /// <summary>
        /// Last computed over-control state, compared so the image is shown or hidden only on a
        /// change.
        /// </summary>
        private bool _IsDraggingOnControl = false;
        private IContainer components;
        #endregion

        #region Temporary Struct
        /// <summary>
        /// Mirrors the Win32 POINT layout, two sequential Int32 fields, so it can be passed by
        /// value to WindowFromPoint.
        /// </summary>
        private struct NativePoint
        {
            public Int32 x, y;

            public NativePoint(Int32 x, Int32 y)
            {
                this.x = x;
                this.y = y;
            }

            public static Point ToPoint(NativePoint p)
            {
                return new Point(p.x, p.y);
            }
            public static NativePoint FromPoint(Point p)
            {
                return new NativePoint(p.X, p.Y);
            }
        }
        private class DragState
        {
            public object data;
            /// <summary>
            /// True only when ImageList_BeginDrag succeeded, so EndDrag and the show/hide calls are
            /// made only for an image drag that actually started.
            /// </summary>
            public bool isDragActive;
        }
        #endregion

        #region Constructors

        public CustomDragComponent()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adding to the container means disposing the container also disposes this component.
        /// </summary>
        public CustomDragComponent(IContainer container)
        {
            container.Add(this);

            InitializeComponent();
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
        #endregion

        #region Public Properties

        public ImageList ImageListDrag
        {
            get { return _ImageListDrag; }
            set { _ImageListDrag = value; }
        }
      
        public bool IgnoreMonitoredControl
        {
            get { return _IgnoreMonitoredControl; }
            set { _IgnoreMonitoredControl = value; }
        }

        #endregion

        #region Public Methods
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    // Ends any running image drag before the inner container is disposed.
                    CloseCurrentDrag();
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Only records the control; no drag begins here. Call it before DoDragDrop, because
        /// StartDrag returns early without a live control.
        /// </summary>
        public void Start(Control ctrl)
        {
            _Control = ctrl;
        }
        private void StartDrag()
        {
            if (_Operation == null || _Control == null || _Control.IsDisposed) return;

            // Hotspot in client coordinates: if the client origin is at screen (100,50) and the
            // cursor at (130,70), the hotspot is (30,20).
            Point MousePoint = _Control.PointToClient(Control.MousePosition);

            int X = MousePoint.X;
            int Y = MousePoint.Y;

            StringBuilder sb = new StringBuilder();
            IntPtr imghandle = this.ImageListDrag.Handle;
            sb.AppendLine("Image list handle: " + imghandle.ToString());

            // The BeginDrag result is stored in isDragActive inside the condition; index 0 is the
            // single image DoDragDrop added.
            if ((_Operation.isDragActive = DragHelper.ImageList_BeginDrag(imghandle, 0, X, Y)))
            {
                
                // DragEnter on the desktop shows the image everywhere, so resetting to false makes
                // the next check act only when the cursor is over the control, hiding the image
                // there.
                this._IsDraggingOnControl = false;

                //GLOBAL ENTER
                bool b = DragHelper.ImageList_DragEnter(IntPtr.Zero, Control.MousePosition.X, Control.MousePosition.Y);

                //VERIFY ENTER
                this.VerifyIfIsDraggingOnControl(Control.MousePosition);

                return;
            }
            else
            {
                try
                {
                    // A parameterless Win32Exception picks up the last Win32 error, and the catch
                    // appends its description to the debug text.
                    throw new Win32Exception();
                }
                catch (Exception ex)
                {
                    sb.AppendLine(sxEventLog.GetExceptionDescription(ex, true));
                }
            }

            // Reached only when BeginDrag failed; the image list handle and error text go to the
            // debugger output.
            apiHelperFunctions.OutputDebugString(sb.ToString());           
        }

        private void CloseCurrentDrag()
        {
            if (_Operation == null) return;
            if (_Operation.isDragActive) DragHelper.ImageList_EndDrag();
            _Operation = null;
        }

        /// <summary>
        /// ImageList_DragShowNolock shows or hides the drag image without locking window updates;
        /// both helpers do nothing unless an image drag is active.
        /// </summary>
        private void ShowDraggingImageLock()
        {
            if (_Operation == null || !_Operation.isDragActive) return;

            DragHelper.ImageList_DragShowNolock(true);
        }

        private void HideDraggingImageLock()
        {
            if (_Operation == null || !_Operation.isDragActive) return;
            DragHelper.ImageList_DragShowNolock(false);
        }
     
        /// <summary>
        /// Takes a point in screen coordinates and updates _IsDraggingOnControl; with no live
        /// control the cursor counts as over it, and with IgnoreMonitoredControl false the result
        /// stays false.
        /// </summary>
        private void VerifyIfIsDraggingOnControl(Point DragPoint)
        {
            bool IsDraggingOnControl = false;

            //If there is no control to monitor, treat it as dragging on control
            if (_Control == null || _Control.IsDisposed) 
            {
                IsDraggingOnControl = true;
            }
            //If we are looking if mouse is on a concrete control, check if it is
            else if (IgnoreMonitoredControl)
            {
                // Screen to client conversion so the point can be compared with ClientRectangle,
                // which starts at (0,0).
                Point p = _Control.PointToClient(DragPoint);
                IsDraggingOnControl = _Control.ClientRectangle.Contains(p);                 
            }

            //If not changed current state, return
            if (this._IsDraggingOnControl == IsDraggingOnControl) return;
            // Stored before the null check, so the state keeps tracking the cursor even with no
            // drag running.
            this._IsDraggingOnControl = IsDraggingOnControl;

            //We change state, now we need to change only if we are dragging anywhere
            if (_Operation == null) return;

            //Hide or show the dragging image
            if (_IsDraggingOnControl) HideDraggingImageLock();
            else ShowDraggingImageLock();                        
        }

        /// <summary>
        /// DropPoint is in screen coordinates. The handle and process id are filled whenever they
        /// are found, but DropedControl only for windows of this process, because
        /// Control.FromHandle resolves only those. Any exception is swallowed and the partly filled
        /// args are returned.
        /// </summary>
        private ItemDropEventArgs GetDropInfo(Point DropPoint, object ItemDropData)
        {
            ItemDropEventArgs args = new ItemDropEventArgs();
            args.Data = ItemDropData;
            args.DropPoint = DropPoint;

            #region Try to get dropped control
            try
            {
                IntPtr hControl = WindowFromPoint(NativePoint.FromPoint(DropPoint));
                args.DropedControlHandle = hControl;
                if (hControl!=IntPtr.Zero)
                {
                    UInt32 processid;
                    // GetWindowThreadProcessId returns the thread id, and zero means the call
                    // failed.
                    if (GetWindowThreadProcessId(hControl, out processid) != 0)
                    {
                        args.ProcessId = (int)processid;
                        if (Process.GetCurrentProcess().Id == args.ProcessId)
                        {
                            args.DropedControl = Control.FromHandle(hControl);
                            if (args.DropedControl != null)
                            {
                                args.TargetControlTypeName = args.DropedControl.GetType().Name;
                                args.TagetForm = args.DropedControl.FindForm();
                            }
                        }
                    }
                }

            }
            catch (Exception)
            {
                //No informar...
            }
            #endregion

            return args;
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Starts a drag of data: when a QueryItemDragImage handler supplies a bitmap, the image
        /// drag begins; otherwise isDragActive stays false and only the over-control state is
        /// updated.
        /// </summary>
        public void DoDragDrop(object data)
        {
            this._Operation = new DragState();
            this._Operation.data = data;

            Bitmap pic = GetDraggingImage(data);

            if (pic != null)
            {
                // The size is set before the image is added, because changing ImageList.ImageSize
                // discards the images it holds.
                ImageListDrag.ImageSize = GetDraggingImageSize(pic);

                ImageListDrag.Images.Clear();
                ImageListDrag.Images.Add(pic);

                this.StartDrag();
            }
            else
            {
                this.VerifyIfIsDraggingOnControl(Control.MousePosition);
            }
        }

        private Size GetDraggingImageSize(Bitmap pic)
        {
            Size s = pic.Size;
            s.Height = (this.ImageListDrag.ImageSize.Height != 250) ? 250 : 251;
            s.Width = (this.ImageListDrag.ImageSize.Width == 250) ? 251 : 250;
            return s;
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Returns the Image a handler set on the event args, or null when no handler is attached
        /// or none sets one.
        /// </summary>
        private Bitmap GetDraggingImage(object data)
        {
            DragImageEventArgs e = new DragImageEventArgs(data);
            OnQueryItemDragImage(e);
            return e.Image;
        }
        
        /// <summary>
        /// Renders the control at full size with DrawToBitmap, then scales it to s with
        /// GetThumbnailImage; the full-size bitmap is disposed, and the caller owns the returned
        /// thumbnail.
        /// </summary>
        public static Bitmap GetControlImage(Control c, Size s)
        {
            using (Bitmap bmp = new Bitmap(c.Width,c.Height))
            {
                c.DrawToBitmap(bmp, new System.Drawing.Rectangle(0,0,c.Width, c.Height));
                return bmp.GetThumbnailImage(s.Width, s.Height, null, System.IntPtr.Zero) as Bitmap;
            }
        }       
        #endregion

        #region Events
        public event EventHandler<DragImageEventArgs> QueryItemDragImage;
        public event EventHandler<ItemDropEventArgs> ItemDroped;
        /// <summary>
        /// The null check raises each event only when it has subscribers.
        /// </summary>
        private void OnItemDroped(ItemDropEventArgs e)
        {
            if (this.ItemDroped != null) this.ItemDroped(this, e);
        }
        private void OnQueryItemDragImage(DragImageEventArgs e)
        {
            if (this.QueryItemDragImage != null) this.QueryItemDragImage(this, e);
        }
        #endregion
    }
}
