/*
 * Lets code watch the Windows Forms message loop for the messages that run queued
 * Control.BeginInvoke callbacks and report which delegates are waiting. Added as an
 * IMessageFilter, PreFilterMessage compares each message id with Control's private static callback
 * message id, which it reads by reflection. On a match it reads the target control's private
 * callback queue, takes a snapshot of it, and pulls the private "method" and "args" fields out of
 * each entry. It then raises BeginInvokeMessageRecieved with one MethodInvokedEventArgs per
 * delegate found.
 */
using System;
using System.Windows.Forms;

namespace CalnoRix.General
{
    public class BeginInvokeDetector : IMessageFilter
    {
        /// <summary>
        /// Set on every filtered message: true only when the callback id is nonzero and equals the
        /// message id.
        /// </summary>
        public bool IsLastMessageBeginInvoke = false;
        /// <summary>
        /// Updated only for non-callback messages whose window handle maps to a Control; otherwise
        /// it keeps its previous text.
        /// </summary>
        public string LastMessageInfo = null;

        public BeginInvokeDetector()
        {
        }

        #region IMessageFilter Members

        /// <summary>
        /// Always returns false, so the filter only observes and every message still reaches its
        /// window. The callback id is read again by reflection on each call.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            int nCallbackMessageId = this.ThreadCallbackMessageId;
            this.IsLastMessageBeginInvoke = (nCallbackMessageId != 0 && nCallbackMessageId == m.Msg);
            if(this.IsLastMessageBeginInvoke)
            {
                this.HandleBeginInvokeMessage(ref m);
            }
            else
            {
                Control ctrl = Control.FromHandle(m.HWnd);
                if(ctrl != null)
                {
                    this.LastMessageInfo = string.Format("MSG {0}, Control {1} ({2})", m.Msg, ctrl.GetType().FullName, ctrl.Name);
                }
            }
            return false;
        }

        void HandleBeginInvokeMessage(ref Message m)
        {
            // Any exception raised while handling, reflection failures included, is swallowed by
            // the catch at the end, so the filter never throws into the message loop.
            try
            {
                Control ctrl = Control.FromHandle(m.HWnd);
                if(ctrl == null) return;

                // Subclasses override this to skip chosen controls; returning false ends handling
                // before the queue is touched.
                if(!this.MonitorControlBeginInvokeExecution(ctrl)) return;

                System.Collections.Queue callbackList = this.GetCallBackList(ctrl);
                if(callbackList == null) return;

                object[] vals = null;
                // Copying under a lock on the queue gives a snapshot, so the loop below reads the
                // entries without holding the lock while other threads may still enqueue.
                lock(callbackList)
                {
                    vals = new object[callbackList.Count];
                    callbackList.CopyTo(vals, 0);
                }

                System.Collections.Generic.List<MethodInvokedEventArgs> methods = new System.Collections.Generic.List<MethodInvokedEventArgs>();
                foreach(var cbitem in vals)
                {
                    if(cbitem != null)
                    {
                        // Entries whose "method" value is not a Delegate are skipped and add
                        // nothing to the list.
                        var fld = cbitem.GetType().GetField("method", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                        var delgeMethod = fld.GetValue(cbitem) as Delegate;
                        if(delgeMethod != null)
                        {
                            var methodInfo = delgeMethod.Method;
                            if(methodInfo != null)
                            {
                                object arg = null;
                                // A failure reading "args" is ignored: Args stays null and the
                                // method is still recorded.
                                try
                                {
                                    fld = cbitem.GetType().GetField("args", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                                    if(fld != null) arg = fld.GetValue(cbitem);
                                }
                                catch { }
                                methods.Add(new MethodInvokedEventArgs { Method = methodInfo, Args = arg });
                            }
                        }
                    }
                }
                // An empty queue, or one with no readable delegates, raises no event.
                if(methods.Count > 0)
                {
                    this.OnBeginInvokeMessageReceived(methods, ctrl);
                }
            }
            catch(Exception) { }
        }

        /// <summary>
        /// The default watches every control.
        /// </summary>
        protected virtual bool MonitorControlBeginInvokeExecution(Control ctrl)
        {
            return true;
        }

        void OnBeginInvokeMessageReceived(System.Collections.Generic.List<MethodInvokedEventArgs> methods, Control ctrl)
        {
            if(this.BeginInvokeMessageRecieved != null)
            {
                this.BeginInvokeMessageRecieved(this, new BeginInvokeMessageRecievedEventArgs(methods, ctrl));
            }
        }

        /// <summary>
        /// Returns null when Control has no such private field. The live queue is returned, not a
        /// copy, so callers lock it while reading, as HandleBeginInvokeMessage does.
        /// </summary>
        public System.Collections.Queue GetCallBackList(Control ctrl)
        {
            var fld = typeof(Control).GetField("threadCallbackList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            if(fld != null) return fld.GetValue(ctrl) as System.Collections.Queue;
            return null;
        }

        #endregion

        #region Static Properties

        public int ThreadCallbackMessageId
        {
            get { return GetThreadCallbackMessageId(); }
        }
        /// <summary>
        /// Returns 0 when the private static field is not found; PreFilterMessage treats 0 as no
        /// callback id, so then no message counts as a callback.
        /// </summary>
        static int GetThreadCallbackMessageId()
        {
            int result = 0;
            var fld = typeof(Control).GetField("threadCallbackMessage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            if(fld != null)
            {
                result = Convert.ToInt32(fld.GetValue(null));
            }
            return result;
        }

        #endregion

        #region public Events

        /// <summary>
        /// Raised on the thread that runs the message loop. The Methods list is in queue order.
        /// </summary>
        public event EventHandler<BeginInvokeMessageRecievedEventArgs> BeginInvokeMessageRecieved;

        #endregion
    }

    #region Event Arguments

    public class MethodInvokedEventArgs : EventArgs
    {
        public System.Reflection.MethodInfo Method;
        public object Args;
    }
    public class BeginInvokeMessageRecievedEventArgs : EventArgs
    {
        /// <summary>
        /// This constructor leaves Control null.
        /// </summary>
        public BeginInvokeMessageRecievedEventArgs()
        {
            Methods = new System.Collections.Generic.List<MethodInvokedEventArgs>();
        }
        public BeginInvokeMessageRecievedEventArgs(System.Collections.Generic.List<MethodInvokedEventArgs> list, Control c)
        {
            this.Methods = list;
            this.Control = c;
        }

        public Control Control;
        public System.Collections.Generic.List<MethodInvokedEventArgs> Methods;
    }

    #endregion
}
