using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Common.TriggerFilterParser;

namespace CalnoRix.Tests.PowerShell
{
    // The trigger filter text and the node list that the trigger contracts carry, both ways.
    public class TriggerFilterTests
    {
        [Fact]
        public void FilterTextRoundTripsThroughItsNodes()
        {
            var nodes = "Cpu -gt 5 and (Name -eq \"a\"\"b\" or not Memory -ge 10mb) and Path -match \"^C:\"".ToNodeDescriptors().ToList();

            var group = nodes[1];
            Assert.Equal(3, nodes.Count);
            Assert.Equal((LogicalOperator.And, 2), (group.LogicalOperator, group.ChildNodes.Count));
            Assert.Equal("a\"b", group.ChildNodes[0].ExpressionDescriptor.Value);
            Assert.True(group.ChildNodes[1].IsNegation);
            Assert.Equal("10485760", group.ChildNodes[1].ExpressionDescriptor.Value);
            Assert.True(nodes[2].ExpressionDescriptor.IsRegex);

            var text = nodes.ToFilterString();
            Assert.Equal("Cpu -gt 5 AND (Name -eq \"a\"\"b\" OR NOT Memory -ge 10485760) AND Path -match \"^C:\"", text);
            Assert.Equal(text, text.ToNodeDescriptors().ToList().ToFilterString());
        }

        [Fact]
        public void AMatchOnDigitsIsWrittenBackAsAMatch()
        {
            Assert.Equal("Path -match \"10\"", "Path -match \"10\"".ToNodeDescriptors().ToList().ToFilterString());
        }

        [Fact]
        public void AQuotedValueWithACommaIsWrittenBackAsText()
        {
            Assert.Equal("Name -eq \"1,5\"", "Name -eq \"1,5\"".ToNodeDescriptors().ToList().ToFilterString());
        }

        [Fact]
        public void ANegatedGroupStandingAloneKeepsItsNegation()
        {
            var nodes = "not (Cpu -gt 5 or Memory -gt 3)".ToNodeDescriptors().ToList();

            Assert.Equal("NOT (Cpu -gt 5 OR Memory -gt 3)", nodes.ToFilterString());
        }

        [Fact]
        public void ANegatedNegationCancelsOut()
        {
            Assert.Equal("Cpu -gt 5", "not (not Cpu -gt 5)".ToNodeDescriptors().ToList().ToFilterString());
        }

        [Fact]
        public void AColumnWhoseNameBeginsWithNotIsNotReadAsANegation()
        {
            var node = "NotManagedComputerName -eq \"pc1\"".ToNodeDescriptors().Single();

            Assert.Equal(("NotManagedComputerName", false), (node.ExpressionDescriptor.Column, node.IsNegation));
        }

        [Fact]
        public void ADecimalValueIsWrittenBackAsItWasReadUnderACommaCulture()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Assert.Equal("Cpu -gt 1.5", "Cpu -gt 1.5".ToNodeDescriptors().ToList().ToFilterString());
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Theory]
        [InlineData("10 kb", "10240")]
        [InlineData("10 mb", "10485760")]
        [InlineData("10 gb", "10737418240")]
        public void AMemoryValueWithASpaceBeforeItsUnitIsReadInBytes(string value, string bytes)
        {
            Assert.Equal("Memory -ge " + bytes + " AND Cpu -gt 5", ("Memory -ge " + value + " and Cpu -gt 5").ToNodeDescriptors().ToList().ToFilterString());
        }

        [Theory]
        [InlineData("Name -gt \"firefox\"")]
        [InlineData("Memory -ge 1.5gb")]
        [InlineData("Cpu -gt 5 Memory -gt 2")]
        public void TextOutsideTheGrammarIsRefused(string filter)
        {
            Assert.ThrowsAny<Exception>(() => filter.ToNodeDescriptors());
        }

        [Fact]
        public void NodesThatCannotBeWrittenAsTextAreRefused()
        {
            var ordered = new TriggerFilterNode { ExpressionDescriptor = new FilterNodeExpressionDescriptor { Column = "Name", Value = "x", ComparisonOperator = ComparisonOperator.GreaterThan } };

            Assert.Throws<InvalidOperationException>(() => new List<TriggerFilterNode> { ordered }.ToFilterString());
            Assert.Throws<InvalidOperationException>(() => new List<TriggerFilterNode> { new TriggerFilterNode() }.ToFilterString());
            Assert.Empty(" ".ToNodeDescriptors());
        }
    }
}
