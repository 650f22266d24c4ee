using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

namespace CalnoRix.General
{
    public static class sxGeneralHelper
    {
        /// <summary>
        /// The thread that started the program's windows.
        /// </summary>
        public static Thread MainSTAThread { get; set; }

        /// <summary>
        /// Called first thing in a method of a control: off the control's thread it queues that
        /// same method on the control's thread with the given arguments and returns true, so the
        /// caller returns at once; on the control's thread it returns false and the caller goes on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool QueueSafeInvoke(this Control control, params object[] args)
        {
            if (control == null || !control.InvokeRequired)
                return false;

            MethodBase caller = new StackFrame(1, false).GetMethod();
            object target = caller.IsStatic ? null : control;
            control.BeginInvoke(new Action(() => caller.Invoke(target, args)));
            return true;
        }

        /// <summary>
        /// Waits up to the given number of seconds for the control's window handle; false when
        /// it still has none.
        /// </summary>
        public static bool WaitForHandle(Control control, int seconds)
        {
            DateTime until = DateTime.UtcNow.AddSeconds(seconds);
            while (!control.IsHandleCreated)
            {
                if (control.IsDisposed || DateTime.UtcNow >= until)
                    return false;
                Thread.Sleep(50);
            }
            return true;
        }

        /// <summary>
        /// The text followed by the given text, as the console builds its error messages
        /// ("Unexpected error occurred.\r\n".ConcatWith(description)).
        /// </summary>
        public static string ConcatWith(this string value, string other)
        {
            return string.Concat(value, other);
        }
    }
}
