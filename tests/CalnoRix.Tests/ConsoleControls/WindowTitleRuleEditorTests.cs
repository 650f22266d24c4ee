using CalnoRix.ZalriVio;
using paConsole.UI.ActiveWindowTitle;
using Xunit;

namespace CalnoRix.Tests.ConsoleControls
{
    // The editor of an active-window title rule shows the rule it opens with, and what the user
    // types in its title box becomes the title of the rule it hands back.
    [Collection("Windows Forms")]
    public class WindowTitleRuleEditorTests
    {
        [Fact]
        public void TheTypedTitleBecomesTheNewRulesTitle()
        {
            using (var editor = new ucEditWindowTitleRule(new ActiveWindowRule { Title = "*Outlook*" }))
            {
                var box = editor.Controls.Find("txtTitleRule", true)[0];

                Assert.Equal("*Outlook*", box.Text);
                Assert.Equal("*Outlook*", editor.NewRule.Title);

                box.Text = "*Payroll*";

                Assert.Equal("*Payroll*", editor.NewRule.Title);
            }
        }
    }
}
