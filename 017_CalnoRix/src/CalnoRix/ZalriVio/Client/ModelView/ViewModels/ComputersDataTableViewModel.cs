/*
 * Subclasses DataTableViewModel without adding members; its constructor only hands the view
 * context to the base.
 */
using CalnoRix.ZalriVio.Client.UI;


using CalnoRix.ZalriVio.Client.ModelView.ViewModels;

namespace CalnoRix.ZalriVio.Client.ModelView.ViewModels
{
    public class ComputersDataTableViewModel : DataTableViewModel
    {
        public ComputersDataTableViewModel(ViewContext context)
            : base(context)
        { }
    }
}
