using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using libCalnoRixCommon.CalnoRix.Threading;

namespace CalnoRix.General
{
    /// <summary>
    /// Base of a program's window runner. The runner created last is Current; it is created on
    /// the main (UI) thread, and everything given to BeginInvoke or RunOnMainThread runs there.
    /// It also keeps the forms opened through ShowForm, by hash code, until they close.
    /// </summary>
    public class ApplicationRunner : IProvideRunspace
    {
        private static ApplicationRunner s_Current;

        private readonly Control m_Invoker;
        private readonly Thread m_UIThread;
        private readonly Dictionary<int, Form> m_OpenedForms = new Dictionary<int, Form>();

        public ApplicationRunner()
        {
            m_UIThread = Thread.CurrentThread;
            m_Invoker = new Control();
            // Reading Handle creates the window, so BeginInvoke works before any form is shown.
            IntPtr handle = m_Invoker.Handle;
            if (SynchronizationContext.Current == null)
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            SynchronizationContext = SynchronizationContext.Current;
            s_Current = this;
        }

        public static ApplicationRunner Current
        {
            get { return s_Current; }
        }

        /// <summary>
        /// Runs the method on the current runner's thread and returns at once; with no runner it
        /// runs here.
        /// </summary>
        public static void RunOnMainThread(Delegate method, params object[] args)
        {
            ApplicationRunner runner = s_Current;
            if (runner == null || !runner.InvokeRequired)
                method.DynamicInvoke(args);
            else
                runner.BeginInvoke(method, args);
        }

        public SynchronizationContext SynchronizationContext { get; private set; }

        public Form MainForm { get; protected set; }

        /// <summary>
        /// The splash that CloseSplashScreen closes, if one is showing.
        /// </summary>
        protected Form SplashForm { get; set; }

        public bool IsUIThread
        {
            get { return Thread.CurrentThread == m_UIThread; }
        }

        public bool InvokeRequired
        {
            get { return m_Invoker.InvokeRequired; }
        }

        public IAsyncResult BeginInvoke(Delegate method, params object[] args)
        {
            return m_Invoker.BeginInvoke(method, args);
        }

        /// <summary>
        /// Runs the request on the UI thread: at once when called there, else queued to it.
        /// </summary>
        public void InvokeOnRunspace(sxExecutionRequest request)
        {
            if (InvokeRequired)
                BeginInvoke(new Func<object>(request.Run));
            else
                request.Run();
        }

        /// <summary>
        /// Shows the form without blocking, on the UI thread, and keeps it for Find until it closes.
        /// </summary>
        public void ShowForm(Form form)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<Form>(ShowForm), form);
                return;
            }

            int hash = form.GetHashCode();
            lock (m_OpenedForms)
                m_OpenedForms[hash] = form;
            form.FormClosed += (sender, e) =>
            {
                lock (m_OpenedForms)
                    m_OpenedForms.Remove(hash);
            };
            form.Show();
        }

        /// <summary>
        /// The form shown through ShowForm whose hash code is given, or null once it has closed.
        /// </summary>
        public Form Find(int formHash)
        {
            lock (m_OpenedForms)
            {
                Form form;
                return m_OpenedForms.TryGetValue(formHash, out form) ? form : null;
            }
        }

        /// <summary>
        /// Closes every form shown through ShowForm.
        /// </summary>
        public void ClearOpenedForms()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(ClearOpenedForms));
                return;
            }

            List<Form> forms;
            lock (m_OpenedForms)
            {
                forms = new List<Form>(m_OpenedForms.Values);
                m_OpenedForms.Clear();
            }
            foreach (Form form in forms)
            {
                if (!form.IsDisposed)
                    form.Close();
            }
        }

        public virtual void CloseSplashScreen()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(CloseSplashScreen));
                return;
            }

            Form splash = SplashForm;
            SplashForm = null;
            if (splash != null && !splash.IsDisposed)
                splash.Close();
        }
    }
}
