/*
 * Event data for a switch between controller view types, holding the new type, the old type and
 * whether the switch came from the main view.
 */
using System;

namespace Dashboards.Shared.Interfaces
{
    public class SwitchedViewEventArgs : EventArgs
    {
        public ControllersViewType NewType { get; set; }

        public ControllersViewType OldType { get; set; }

        public bool IsFromMainView { get; set; }

        public SwitchedViewEventArgs()
        {
        }

        /// <summary>
        /// OldType keeps its default value and IsFromMainView stays false.
        /// </summary>
        public SwitchedViewEventArgs(ControllersViewType newType)
        {
            this.NewType = newType;
        }

        public SwitchedViewEventArgs(ControllersViewType newType, ControllersViewType oldType, bool isFromMainView)
        {
            this.NewType = newType;
            this.OldType = oldType;
            this.IsFromMainView = isFromMainView;
        }
    }
}
