/*
 * Describes a form that hosts an RDP session in a tab: its connection control, repository record,
 * owning tab control and tab item, with methods to select, retitle or remove it.
 */
using System;
using DevComponents.DotNetBar;

namespace paConsole.UI
{
    internal interface IRDPTabForm
    {
        IRDPUserControl RDPConnection { get; set; }
        CalnoRix.ZalriVio.Client.Records.paRepositoryRecord Record { get; set; }
        bool IsInMainWindow { get; set; }
        bool CancelRemoveEvent { get; set; }
        TabControl Owner { get; }
        TabItem TabItem { get; }

        int GetKey();

        void SetControlText(String text);

        void SelectRdpControl();
        void RemoveItem();
    }
}
