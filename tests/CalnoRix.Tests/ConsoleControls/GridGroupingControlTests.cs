using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Xunit;

namespace CalnoRix.Tests.ConsoleControls
{
    [Collection("Windows Forms")]
    public class GridGroupingControlTests
    {
        public class Machine
        {
            public string Name { get; set; }
            public int Sessions { get; set; }
        }

        [Fact]
        public void BoundRowsBecomeRecordsAndShownColumnsFollowTheDescriptor()
        {
            var machines = new List<Machine> { new Machine { Name = "alpha", Sessions = 3 }, new Machine { Name = "beta", Sessions = 0 } };
            using (var grid = new GridGroupingControl())
            {
                grid.DataSource = machines;

                Assert.Equal(2, grid.Table.Records.Count);
                Assert.Equal("beta", grid.Table.Records[1].GetValue("Name"));
                Assert.Same(machines[0], grid.Table.Records[0].GetData());
                Assert.Equal(new[] { "Name", "Sessions" }, grid.TableDescriptor.VisibleColumns.Select(c => c.Name));

                grid.TableDescriptor.VisibleColumns.Remove("Sessions");

                Assert.Equal(new[] { "Name" }, grid.TableControl.Columns.Cast<System.Windows.Forms.DataGridViewColumn>().Select(c => c.DataPropertyName));
            }
        }

        [Fact]
        public void ARecordFilterHidesTheRowsItRejectsTheCurrentOneToo()
        {
            var machines = new List<Machine> { new Machine { Name = "alpha" }, new Machine { Name = "beta" }, new Machine { Name = "gamma" } };
            using (var form = new System.Windows.Forms.Form())
            using (var grid = new GridGroupingControl())
            {
                form.Controls.Add(grid);
                form.Show();
                grid.DataSource = machines;
                var filter = new RecordFilterDescriptor { Name = "Name", LogicalOperator = FilterLogicalOperator.Or };
                filter.Conditions.Add(new FilterCondition { CompareValue = "beta" });
                filter.Conditions.Add(new FilterCondition { CompareValue = "gamma" });

                grid.TableDescriptor.RecordFilters.Add(filter);

                Assert.Equal(new[] { false, true, true }, grid.TableControl.Rows.Cast<System.Windows.Forms.DataGridViewRow>().Select(r => r.Visible));
            }
        }

        [Fact]
        public void RowsAddedToTheBoundListAfterBindingBecomeRecordsAndRemovedOnesLeave()
        {
            // The services view binds its list empty and fills it afterwards.
            var machines = new BindingList<Machine>();
            using (var grid = new GridGroupingControl())
            {
                grid.DataSource = machines;
                machines.Add(new Machine { Name = "alpha" });
                machines.Add(new Machine { Name = "beta" });
                machines.RemoveAt(0);

                Assert.Equal(1, grid.Table.Records.Count);
                Assert.Same(machines[0], grid.Table.Records[0].GetData());
            }
        }
    }
}
