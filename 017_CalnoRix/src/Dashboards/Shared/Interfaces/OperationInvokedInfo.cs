using System;

namespace Dashboards.Shared.Interfaces
{
    /// <summary>
    /// Names an invoked operation by the view it belongs to and a code read within that view.
    /// </summary>
    public class OperationInvokedInfo
    {
        public OperationInvokedInfo()
        {
        }

        /// <summary>
        /// The code is kept as an object and must be read together with ViewType.
        /// </summary>
        public OperationInvokedInfo(ControllersViewType viewType, object opType) {
            ViewType = viewType;
            OperationCode = opType;
        }

        /// <summary>
        /// Denoting in what part of controller does this operation belongs to: Computers, Computers Security, Session Managment, Process etc.
        /// Based on this will we check will given operation be supported or no.
        /// </summary>
        public ControllersViewType ViewType{ get; set;}

        /// <summary>
        /// Giving to use the corelate enum in given View/. 
        /// Could not not be simly add to ViewType because its name conflict between several tabs. 
        /// </summary>
        public Object OperationCode{ get; set; }

    }
}
