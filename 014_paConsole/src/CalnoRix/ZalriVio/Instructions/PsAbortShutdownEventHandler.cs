/*
 * Marks a newly created PsShutdown-style action as an abort by setting its shutdown option,
 * operation code and viewResults flag. The base handler then runs with these values already in
 * place.
 */
using System;
using CalnoRix.Services;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using libCalnoRixCommonGUI.Controls;


namespace CalnoRix.ZalriVio.Instructions
{
    public class PsAbortShutdownEventHandler : PsShutdownBaseEventHandler
    {
        public PsAbortShutdownEventHandler() { }
        public override void OnActionCreated(CalnoRix.Services.ActionCreatedEventArgs e)
        {
            int iOperation = (int)ShutdownType.Abort;
            string shutdownOption = "a";
            int operation = iOperation;
            // These are set before the base call so the base handler sees the abort values.
            e.Action.SetProperty("shutdownOption", shutdownOption);
            e.Action.SetProperty("operation", operation);
            e.Action.SetProperty("viewResults", true);
            base.OnActionCreated(e);
        }


    }
}
