using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CalnoRix.RegMasterEngine;
using CalnoRix.RegMasterShared;
using CalnoRix.RegMasterUI.Controls;
using CalnoRix.RegMasterUI.Dialogs.RegistryUserControls;
using Dashboards.Shared;
using Microsoft.Win32;
using Xunit;

namespace CalnoRix.Tests.RegMaster
{
    [Collection("Windows Forms")]
    public class RegistryValuesGridTests
    {
        [Fact]
        public void ShowValuesListsEveryMachineByNameAndTheCurrentRowGivesItsMachine()
        {
            var pc1 = new ProviderDescriptor { Name = "PC1", Type = ProviderType.Machine };
            var pc2 = new ProviderDescriptor { Name = "PC2", Type = ProviderType.Machine };
            var pc3 = new ProviderDescriptor { Name = "PC3", Type = ProviderType.Machine };
            var values = new Dictionary<ProviderDescriptor, RegMasterRegistryValue>
            {
                [pc2] = new RegMasterRegistryValue { Value = 10, Kind = RegistryValueKind.DWord },
                [pc1] = new RegMasterRegistryValue { Value = new[] { "a", "b" }, Kind = RegistryValueKind.MultiString },
            };
            using (var form = new Form())
            using (var grid = new RightGrid { Dock = DockStyle.Fill })
            {
                form.Controls.Add(grid);
                form.Show();
                grid.ShowValues(@"HKEY_LOCAL_MACHINE\Software", "App", "Level", values, new List<ProviderDescriptor> { pc3, pc2, pc1 }, true, false);

                DataGridView rows = grid.TableControl;
                Assert.Equal(new[] { "PC1", "PC2", "PC3" }, rows.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["RootKey"].FormattedValue));
                Assert.Equal(new[] { "a\r\nb", "0x0000000a", "N/A" }, rows.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Data"].FormattedValue));
                Assert.Equal(new[] { "REG_MULTI_SZ", "REG_DWORD", "N/A" }, rows.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["ValueType"].FormattedValue));

                rows.CurrentCell = rows.Rows[1].Cells["Data"];
                Assert.Same(pc2, grid.SelectedHive);

                var copied = new RegMasterRegistryValue();
                Assert.Equal(new[] { pc3, pc1 }, grid.GetValueCopyData(ref copied));
                Assert.Equal(10, copied.Value);
            }
        }

        [Fact]
        public void ChoosingSeveralValuesListsTheirMachinesWithoutAddingThemToTheFirstValue()
        {
            var pc1 = new ProviderDescriptor { Name = "PC1", Type = ProviderType.Machine };
            var pc2 = new ProviderDescriptor { Name = "PC2", Type = ProviderType.Machine };
            var a = new EngineRegistryValue();
            a.ValuesInHives[pc1] = new RegMasterRegistryValue { Name = "A", Value = "x", Kind = RegistryValueKind.String };
            var b = new EngineRegistryValue();
            b.ValuesInHives[pc2] = new RegMasterRegistryValue { Name = "B", Value = 1, Kind = RegistryValueKind.DWord };
            var values = new ConcurrentDictionary<string, EngineRegistryValue> { [@"HKLM\Soft\A"] = a, [@"HKLM\Soft\B"] = b };
            using (var list = new ListView())
            using (var control = new ucAdvValues())
            {
                list.Items.Add("A");
                list.Items.Add("B");
                control.Init(values, list.Items, @"HKLM\Soft", "A;B", null);
                control.Execute();

                Assert.Equal(new[] { pc1, pc2 }, control.CheckedInstances.OrderBy(h => h.Name));
                Assert.Equal(new[] { pc1 }, a.ValuesInHives.Keys);
            }
        }

        [Fact]
        public void AnOperationOnSeveralKeysGivesTheSameKeysEachTimeItIsTaken()
        {
            var pc1 = new ProviderDescriptor { Name = "PC1", Type = ProviderType.Machine };
            var keys = new ConcurrentDictionary<string, List<ProviderDescriptor>>
            {
                [@"HKLM\Soft\A"] = new List<ProviderDescriptor> { pc1 },
                [@"HKLM\Soft\B"] = new List<ProviderDescriptor> { pc1 },
            };
            using (var tree = new TreeView())
            using (var control = new ucAdvKeys())
            {
                control.Init(keys, tree.Nodes, @"HKLM\Soft\A;HKLM\Soft\B", null);
                control.Execute();
                control.Execute();

                Assert.Equal("HKLM;HKLM", control.ParentKey);
                Assert.Equal(@"Soft\A;Soft\B", control.KeyName);
            }
        }

        [Fact]
        public void AKeyOperationForOneMachineStaysOnThatMachineWhenAnotherKeyIsPicked()
        {
            var pc1 = new ProviderDescriptor { Name = "PC1", Type = ProviderType.Machine };
            var pc2 = new ProviderDescriptor { Name = "PC2", Type = ProviderType.Machine };
            var keys = new ConcurrentDictionary<string, List<ProviderDescriptor>>
            {
                ["HKLM"] = new List<ProviderDescriptor> { pc1, pc2 },
                [@"HKLM\Soft"] = new List<ProviderDescriptor> { pc1, pc2 },
            };
            using (var form = new Form())
            using (var tree = new TreeView())
            using (var control = new ucAdvKeys())
            {
                form.Controls.Add(control);
                form.Show();
                tree.Nodes.Add("HKLM").Nodes.Add("Soft");
                control.Init(keys, tree.Nodes, @"HKLM\Soft", null);
                control.SelectOnlyOneHive(pc1);
                ((KeysTreeView)control.Controls.Find("keysTreeView1", true).Single()).SelectNode("HKLM");
                control.Execute();

                Assert.Equal("HKLM", control.SelectedKeyName);
                Assert.Equal(new[] { pc1 }, control.CheckedInstances);
            }
        }
    }
}
