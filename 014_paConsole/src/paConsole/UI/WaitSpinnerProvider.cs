using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using paConsole.UI.AWS.CollectionRules.Providers;

namespace paConsole.UI
{
    /// <summary>
    /// A provider to show a wait popup when any long running task is waiting to finish.
    /// </summary>
    internal class WaitSpinnerProvider : IWaitSpinnerProvider
    {
        /// <summary>
        /// Shows a modeless spinner while the task runs; the spinner is stopped and disposed even
        /// when the task throws.
        /// </summary>
        public async Task<TReturnType> RunAsync<TReturnType>(Func<Task<TReturnType>> runFunction)
        {
            using (WaitSpinnerDialog waitPopup = new WaitSpinnerDialog())
            {
                waitPopup.StartPosition = FormStartPosition.CenterScreen;
                try
                {
                    waitPopup.Init();
                    waitPopup.Show();
                    return await runFunction();
                }
                finally
                {
                    waitPopup.Stop();
                }
            }
        }
    }
}
