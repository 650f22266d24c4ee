/*
 * One tab tied to a repository record and an RDP control: exposes its DotNetBar tab, owner and
 * key, and can retitle itself, focus RDP or remove itself.
 */
using paConsole.UI;
using CalnoRix.ZalriVio.Client.Records;

namespace paConsole.UI.Internal
{
  internal interface ITabItem
  {
    IRDPUserControl RDPConnection { get; set; }

    paRepositoryRecord Record { get; set; }

    bool IsInMainWindow { get; set; }

    bool CancelRemoveEvent { get; set; }

    DevComponents.DotNetBar.TabControl Owner { get; }

    DevComponents.DotNetBar.TabItem TabItem { get; }

    int GetKey();

    void SetControlText(string text);

    void SelectRdpControl();

    void RemoveItem();
  }
}
