using System.Windows.Forms;
using System.Linq;
using CalnoRix.InstalledSoftwareControllerUI.Dialogs;
using Dashboards.Shared;
using Xunit;

namespace CalnoRix.Tests.ConsoleControls
{
    // The dialog that asks on which machines an installed-software action runs: every machine
    // starts checked, and OK hands back those still checked.
    [Collection("Windows Forms")]
    public class ChooseMachinesFormTests
    {
        [Fact]
        public void OkHandsBackTheMachinesLeftChecked()
        {
            var pc1 = new ProviderDescriptor { Name = "pc1" };
            var pc2 = new ProviderDescriptor { Name = "pc2" };
            using (var form = new ChooseMachinesForm())
            {
                form.Init(new[] { pc1, pc2 });
                form.Show();
                var list = (ListView)form.Controls.Find("machinesList1", true)[0];
                Assert.All(list.Items.Cast<ListViewItem>(), i => Assert.True(i.Checked));

                list.Items["pc1"].Checked = false;
                ((Button)form.Controls.Find("executeBtn", true)[0]).PerformClick();

                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal(new[] { pc2 }, form.SelectedMachines);
            }
        }
    }
}
