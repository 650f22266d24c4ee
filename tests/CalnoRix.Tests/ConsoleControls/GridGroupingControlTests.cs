using System.Collections.Generic;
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
    }
}
