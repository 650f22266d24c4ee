using System.Threading;
using System.Windows.Forms;
using CalnoRix.General;

namespace CalnoRix.Threading
{
    /// <summary>
    /// It is problematic to use SynchronizationContext.Current as we have peculiar threads. 
    /// The Runspace must maintain its own synchronization context...
    /// </summary>
    public class sxSynchronizationContext
    {
        public sxSynchronizationContext()
        {
        }
        /// <summary>
        /// Prefers the application runner's context so jobs on worker threads still reach the UI
        /// thread; otherwise falls back to the current thread's context, which may be null.
        /// </summary>
        public static SynchronizationContext Current
        {
            get
            {
                if (ApplicationRunner.Current != null) {
                    if (ApplicationRunner.Current.SynchronizationContext != null)
                        return ApplicationRunner.Current.SynchronizationContext;
                }
                return SynchronizationContext.Current;
            }
        }
    }
}
