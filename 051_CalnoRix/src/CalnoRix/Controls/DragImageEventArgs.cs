/*
 * Carries the dragged data to QueryItemDragImage handlers, which set Image to supply the drag
 * bitmap; GetControlImage lets a handler build that bitmap from a scaled rendering of a control.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using CalnoRix.Controls;

namespace CalnoRix.Controls
{
    public class DragImageEventArgs : EventArgs
    {
        public DragImageEventArgs(object data)
        {
            this.Data = data;
        }

        private object _Data;
        public object Data
        {
            get { return _Data; }
            // Private setter: Data is fixed by the constructor.
            private set { _Data = value; }
        }

        private Bitmap _Bitmap;
        public Bitmap Image
        {
            get { return _Bitmap; }
            set { _Bitmap = value; }
        }
        public Bitmap GetControlImage(Control c, Size s)
        {
            return CustomDragComponent.GetControlImage(c, s);
        }
    }

   
}
