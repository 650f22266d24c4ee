using System.Windows.Forms;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Instructions;
using paConsole.UI.ActionsUIComponents.Process;
using Xunit;

namespace CalnoRix.Tests.ConsoleControls
{
    // The set-priority action's panel shows the priority of the action it opens and keeps the old
    // one beside it; what is chosen goes back into the action's properties.
    [Collection("Windows Forms")]
    public class ProcessPriorityActionTests
    {
        [Fact]
        public void ThePanelShowsTheActionsPriorityAndWritesTheChosenOneBack()
        {
            var current = new ActionProperty("priorityclass");
            current.SetValue((uint)e_ProcessPriorityClass.High);
            var old = new ActionProperty("oldpriorityclass");
            var bag = new ActionPropertyBag { { "priorityclass", current }, { "oldpriorityclass", old } };

            using (var panel = new ucSetProcessPriorityClass())
            {
                panel.InitFormPropertyBag(new InitActionUIArgs(bag));
                var combo = (ComboBox)panel.Controls.Find("cbxCls", true)[0];

                Assert.Equal(e_ProcessPriorityClass.High, combo.SelectedItem);
                Assert.Equal((uint)e_ProcessPriorityClass.High, old.GetValue());

                combo.SelectedItem = e_ProcessPriorityClass.Idle;
                panel.SetProperties(new ActionConfig { PropertyBag = bag });
            }

            Assert.Equal((uint)e_ProcessPriorityClass.Idle, current.GetValue());
        }

        [Fact]
        public void TheCpuLimitPanelHandsBackTheLimitItOpensWithWhenLeftAsItIs()
        {
            var limit = new ActionProperty("cpulimit");
            limit.SetValue("100");
            var bag = new ActionPropertyBag { { "cpulimit", limit } };

            using (var panel = new ucCPUThrottling())
            {
                panel.InitFormPropertyBag(new InitActionUIArgs(bag));
                panel.SetProperties(new ActionConfig { PropertyBag = bag });
            }

            Assert.Equal(100, limit.GetValue());
        }

        [Fact]
        public void TheAffinityPanelTicksAllOnlyWhenEveryProcessorOfTheActionIsChosen()
        {
            var count = new ActionProperty("processorscount");
            count.SetValue(2);
            var old = new ActionProperty("oldaffinity");
            old.SetValue(1L);
            var bag = new ActionPropertyBag { { "processorscount", count }, { "oldaffinity", old } };

            using (var panel = new ucAffinitySelection())
            {
                panel.InitFormPropertyBag(new InitActionUIArgs(bag));

                Assert.False(((CheckBox)panel.Controls.Find("cbxAll", true)[0]).Checked);
                Assert.Equal(1, panel.GetAffinitySelection());
            }
        }
    }
}
