using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;

namespace CalnoRix.Controls.RTF
{
    /// <summary>
    /// Purpose : Control to print richtextbox contents with richtextbox format and images also.
    ///           This control inherits from RichTextBox, since RichTextBoxPrintCtrl is not
    ///           visible in toolbox after adding as user control, you need to add manually to the 
    ///           page or derive from RichTExtBoxPrintCtrl for your purpose. 
    /// </summary>
    public class RichTextBoxPrintCtrl : RichTextBox
    {

        #region dll function and struct information

        [DllImport("USER32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd,
        int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// PrintPageEventArgs bounds are in hundredths of an inch and EM_FORMATRANGE wants twips
        /// (1440 per inch), so each value is scaled by 14.4; a 100-unit margin becomes 1440 twips.
        /// </summary>
        const double anInchEquals = 14.4;

        const int WM_USER = 1024;
        /// <summary>
        /// EM_FORMATRANGE is message 1081, WM_USER plus 57.
        /// </summary>
        const int EM_FORMATRANGE = WM_USER + 57;

        [StructLayout(LayoutKind.Sequential)]
        struct Rect
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        struct CharRange
        {
            public int CpMin;
            public int CpMax;
        }

        /// <summary>
        /// Field order and sequential layout must match the native FORMATRANGE structure, because
        /// it is copied field by field into unmanaged memory before the message is sent.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct FormatRange
        {
            public IntPtr Hdc; // Actual HDC of the printers
            public IntPtr HdcTarget;  
            public Rect Rc;		
            public Rect RcPage;
            public CharRange Chrg;
        }
       
        #endregion

        #region code

        public RichTextBoxPrintCtrl()
        {
        }

        /// <summary>
        /// Print RichTExtBox contents with RichTExtBox format
        /// </summary>
        /// <param name="charFrom">Position of first charecter to print</param>
        /// <param name="charTo">Position of last charecter to print</param>
        /// <param name="e">PrintPgaeEventArgs from Printdocument.PrintPage Event</param>
        /// <returns></returns>
        public int Print(int charFrom, int charTo, PrintPageEventArgs e)
        {

            //Calculate the area to render and print
            Rect rectToPrint; 
            // Rc is the printable area inside the margins; RcPage below is the whole sheet.
            rectToPrint.Top = (int)(e.MarginBounds.Top * anInchEquals);
            rectToPrint.Bottom =(int)(e.MarginBounds.Bottom * anInchEquals);

            rectToPrint.Left = (int)(e.MarginBounds.Left * anInchEquals);
            rectToPrint.Right = (int)(e.MarginBounds.Right * anInchEquals);
                                    
            //Calculate the size of the page
            Rect rectPage;

            rectPage.Top =(int)(e.PageBounds.Top * anInchEquals);
            rectPage.Bottom = (int)(e.PageBounds.Bottom * anInchEquals);

            rectPage.Left = (int)(e.PageBounds.Left * anInchEquals);
            rectPage.Right = (int)(e.PageBounds.Right * anInchEquals);
           
            // The HDC stays locked until ReleaseHdc in the finally block, so no drawing through
            // e.Graphics may happen between these two calls.
            IntPtr hdc = e.Graphics.GetHdc();

            FormatRange fmtRange;
            fmtRange.Chrg.CpMax = charTo;				//Indicate character from to character to 
            fmtRange.Chrg.CpMin = charFrom;
            fmtRange.Hdc = hdc;                    //Use the same DC for measuring and rendering
            fmtRange.HdcTarget = hdc;              //Point at printer hDC
            fmtRange.Rc = rectToPrint;             //Indicate the area on page to print
            fmtRange.RcPage = rectPage;            //Indicate size of page

           
            IntPtr res = IntPtr.Zero;
            IntPtr lparam = IntPtr.Zero;
            // A wParam of 1 tells the control to render, not just measure.
            IntPtr wparam = new IntPtr(1);

            try
            {
                //Get the pointer to the FORMATRANGE structure in memory
                lparam = Marshal.AllocCoTaskMem(Marshal.SizeOf(fmtRange));
                // fDeleteOld is false because the block was just allocated and holds no earlier
                // structure to free.
                Marshal.StructureToPtr(fmtRange, lparam, false);
                
                //Send the rendered data for printing 
                res = SendMessage(Handle, EM_FORMATRANGE, wparam, lparam);
                
            }
            finally
            {
                // The HDC is still released even if freeing the memory throws.
                try
                {
                    //Free the block of memory allocated
                    if (lparam != IntPtr.Zero)
                        Marshal.FreeCoTaskMem(lparam);
                }
                catch{}

                //Release the device context handle obtained by a previous call
                e.Graphics.ReleaseHdc(hdc);
            }

            //Return last + 1 character printer
            return res.ToInt32();
        }
       
        #endregion
    }
}
