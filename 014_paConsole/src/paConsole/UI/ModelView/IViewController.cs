/*
 * Single callback that receives a newly created view model.
 */
using CalnoRix.ZalriVio.Client.ModelView.ViewModels;

namespace paConsole.UI.ModelView
{
    public interface IViewController
    {
        void OnModelCreate(ViewModel model);
    }
}
