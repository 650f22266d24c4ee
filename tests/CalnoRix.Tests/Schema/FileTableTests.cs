using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using CalnoRix.FSData;
using CalnoRix.FSData.DAL;
using CalnoRix.ZalriVio.Uploader;
using Xunit;

namespace CalnoRix.Tests.Schema
{
    // The binary file tables: rows written with a string catalog are read back after reopening.
    public class FileTableTests
    {
        [Fact]
        public void RowsWrittenWithACatalogAreReadBackAfterReopening()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            string tablePath = Path.Combine(dir, "t.dat"), catalogPath = Path.Combine(dir, "t.cat");
            var layout = new TableHeader
            {
                TableName = "Sessions",
                Fields = new[]
                {
                    new FieldHeader { FieldName = "User", FieldType = DbType.String },
                    new FieldHeader { FieldName = "Count", FieldType = DbType.Int32 },
                    new FieldHeader { FieldName = "Id", FieldType = DbType.Guid },
                },
            };
            var id = Guid.NewGuid();
            try
            {
                var catalog = new StringCatalogFile(catalogPath, Encoding.UTF8);
                catalog.OpenOrCreate();
                using (var connection = new FileTableConnection(tablePath, layout))
                using (var writer = new FileTableWriter(connection, new FileContext { Catalog = catalog }))
                {
                    foreach (var row in new[] { new object[] { "ann", 3, id }, new object[] { "bob", 5, Guid.Empty }, new object[] { "ann", 7, id } })
                    {
                        var r = writer.NewRow();
                        Array.Copy(row, r.ItemsArray, row.Length);
                        writer.AddRow(r);
                    }
                    writer.Commit();
                }
                catalog.Close();

                var reopened = new StringCatalogFile(catalogPath, Encoding.UTF8);
                reopened.OpenOrCreate();
                using (var connection = new FileTableConnection(tablePath, new TableHeader()))
                using (var reader = new FileTableReader(connection, new FileContext { Catalog = reopened }))
                {
                    Assert.Equal("Sessions", connection.DataTable.TableName);
                    Assert.Equal(3, reader.Count);
                    var rows = reader.Get().Select(r => r.ItemsArray).ToList();
                    Assert.Equal(new object[] { "ann", 3, id }, rows[0]);
                    Assert.Equal(new object[] { "ann", 7, id }, rows[2]);
                    Assert.Equal("bob", reader.GoTo(1).Read().ItemsArray[0]);
                }
                reopened.Close();
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void UploaderXmlResourcesAreEmbedded()
        {
            var tables = new XmlDocument();
            tables.LoadXml(XMLResources.GetInputTablesXml());
            Assert.Equal("{0}_Avg", tables.DocumentElement.ChildNodes[1].Attributes["Avg"].Value);

            var entities = new XmlDocument();
            entities.LoadXml(XMLResources.GetEntitiesXml());
            Assert.Equal("Entities", entities.DocumentElement.Name);
        }
    }
}
