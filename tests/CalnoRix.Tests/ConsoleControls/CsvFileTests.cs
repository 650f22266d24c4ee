using System;
using System.IO;
using System.Reflection;
using System.Text;
using CalnoRix.Controls;
using CalnoRix.General;
using Xunit;

namespace CalnoRix.Tests.ConsoleControls
{
    // The CSV file the console's file browser previews: quoted fields keep their commas.
    public class CsvFileTests
    {
        [Fact]
        public void AQuotedFirstFieldKeepsItsCommaAsAnyOtherQuotedFieldDoes()
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, "\"Doe, John\",jdoe,\"Sales, EMEA\"\r\nRoe,rroe,IT\r\n");

                var file = new sxCSVFile(path, 0, Encoding.UTF8);

                Assert.Null(file.sLastError);
                Assert.Equal(3, file.iNOColumns);
                Assert.Equal(new[] { "Doe, John", "jdoe", "Sales, EMEA" }, file.Columns);
                Assert.Equal("rroe", file.arrFile[1, 1]);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void AnEmptyQuotedLastFieldIsEmptyAsAnEmptyQuotedMiddleFieldIs()
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, "\"Doe\",\"\",\"\"\r\n");

                var file = new sxCSVFile(path, 0, Encoding.UTF8);

                Assert.Equal(new[] { "Doe", "", "" }, file.Columns);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }

    [Collection("Windows Forms")]
    public class CsvControlsTests
    {
        [Fact]
        public void ASkippedIndexColumnMovesToTheFirstColumnWhenThatIsTheFreeOne()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "Id,Name\r\n1,a\r\n");
            using (var selector = new ucCSVColumnSelector())
            {
                selector.Init(new sxCSVFile(path, 0, Encoding.UTF8), true, false, null, null, null);
                selector.SetIndexColumn(2);
                selector.AddSkipColumn(1);
                selector.PlaceSelectedColumn();
                Assert.Equal(1, selector.iIndexColumn);
            }
            File.Delete(path);
        }

        [Fact]
        public void AClearedPathLeavesTheBrowserWithoutTheFileChosenBefore()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "Id,Name\r\n1,a\r\n");
            using (var browser = sxCSVFile.ucBrows4CSV)
            {
                browser.evntValidFileSelected += ok => { };
                var box = browser.Controls.Find("txtPriInputFile", true)[0];
                var leave = typeof(ucCSVFileBrowser).GetMethod("txtPriInputFile_Leave", BindingFlags.Instance | BindingFlags.NonPublic);
                box.Text = path;
                leave.Invoke(browser, new object[] { box, EventArgs.Empty });
                Assert.True(browser.bSelectedFileOK);
                box.Text = "";
                leave.Invoke(browser, new object[] { box, EventArgs.Empty });
                Assert.Null(browser.oFile);
            }
            File.Delete(path);
        }

        [Fact]
        public void AClearedPreviewGridCountsNoColumnsOrRows()
        {
            using (var grid = new sxArrayGrid())
            {
                grid.Init(new[,] { { "Id", "Name" }, { "1", "a" } }, true);
                grid.ClearGrid();
                Assert.Equal(0, grid.nCols + grid.nRows);
            }
        }
    }
}
