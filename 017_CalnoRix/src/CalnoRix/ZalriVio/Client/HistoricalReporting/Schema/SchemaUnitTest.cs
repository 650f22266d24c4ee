/*
 * Loads two XML schema documents from fixed local paths, builds an activity schema descriptor from
 * them, stamps it with a version and saves it through a historical reporting cache. Any exception
 * is traced and turned into a test failure.
 */
using log4net;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.Uploader.Schema;
using System;
using System.Security.Policy;
using System.Xml;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Diagnostics;
using CalnoRix.ZalriVio.Uploader.DataContracts;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Schema
{
    [TestClass]
    public class SchemaUnitTest
    {
        [TestMethod]
        public void Test()
        {
            try
            {
                var entitiesSchema = new XmlDocument();
                entitiesSchema.Load(@"C:\dev\temp\EntitiesSchema27.xml");

                var cuDBSchemaProvider = new XmlDocument();
                cuDBSchemaProvider.Load(@"C:\dev\temp\DBSchema27.xml");

                var provider = new OrganizationActivitySchemaProvider(entitiesSchema, cuDBSchemaProvider);

                ZalriVioActivitySchemaDescriptor schema = provider.GetSchema();

                // The version is attached after GetSchema returns and before Save, and a new Guid
                // per run gives each saved schema a distinct Version.
                schema.SchemaVersion = new SchemaVersion();

                schema.SchemaVersion.DBVersion = 27;

                schema.SchemaVersion.Version = Guid.NewGuid();

                Assert.AreEqual(true, schema != null);

                var cache = new HistoricalReportingCache("754d0389-7dd7-4903-ab0f-1e8e01be6366");

                cache.Save(schema);
            }
            catch (Exception e)
            {
                // Only the message is traced, and Assert.Fail adds no text of its own.
                Trace.WriteLine(e.Message);
                Assert.Fail();
            }
        }
    }
}
