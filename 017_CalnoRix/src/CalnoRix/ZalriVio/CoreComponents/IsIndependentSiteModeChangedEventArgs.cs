/*
 * Carries the new independent-site-mode value to event handlers. The value is fixed at
 * construction and exposed read-only.
 */
using System;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class IsIndependentSiteModeChangedEventArgs : EventArgs
    {
        private readonly bool m_NewIsIndependentSiteMode;

        public IsIndependentSiteModeChangedEventArgs(bool newIsIndependentSiteMode)
        {
            m_NewIsIndependentSiteMode = newIsIndependentSiteMode;
        }

        public bool NewIsIndependentSiteMode => m_NewIsIndependentSiteMode;
    }
}
