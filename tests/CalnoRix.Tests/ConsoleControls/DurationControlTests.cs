using System;
using System.Windows.Forms;
using paConsole.UI.IncidentTriggers.AddEditTrigger;
using ZalriVio.Common.Enums;
using Xunit;

namespace CalnoRix.Tests.ConsoleControls
{
    [Collection("Windows Forms")]
    public class DurationControlTests
    {
        private static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true)[0];

        [Fact]
        public void DurationShowsItsTimeInTheLargestWholeUnitAndReadsItBackInTheChosenOne()
        {
            using (var duration = new ucDuration())
            {
                duration.Init(TimeSpan.FromMinutes(90), " Lasts for ");

                Assert.Equal(TimeUnits.Minutes, Find<ComboBox>(duration, "cbxTimeUnits").SelectedItem);
                Assert.Equal(90m, Find<NumericUpDown>(duration, "numericUpDown1").Value);
                Assert.Equal("Lasts for", Find<Label>(duration, "labelDuration").Text);
                Assert.NotNull(Find<PictureBox>(duration, "pictureBox1").Image);

                Find<ComboBox>(duration, "cbxTimeUnits").SelectedItem = TimeUnits.Hours;

                Assert.Equal(TimeSpan.FromHours(90), duration.TriggerMDT);
            }
        }
    }
}
