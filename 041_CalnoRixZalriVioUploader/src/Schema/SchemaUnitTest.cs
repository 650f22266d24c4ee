using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Diagnostics;
using System.Xml;

namespace CalnoRix.ZalriVio.Uploader.Schema
{
    /// <summary>
    /// MSTest runs each [TestMethod] of this class; the test reads both XML files from fixed
    /// absolute paths, so it passes only on a machine where those files exist.
    /// </summary>
    [TestClass]
    public class SchemaUnitTest
    {
        // Test the Schema parsing
        [TestMethod]
        public void Test()
        {
            // Any exception, including a missing file or a parse error, is caught and turned into
            // a test failure.
            try
            {
                // Create an XmlDocument object
                XmlDocument XMLSchema = new XmlDocument();

                // Load the XML file in the XmlDocument object
                XMLSchema.Load("C:\\CU\\v7.1.0.X\\Libs\\CalnoRix.ZalriVio.Uploader\\Resources\\EntetiesSchema.xml");

                // Create an XmlDocument object
                XmlDocument XMLDBSchema = new XmlDocument();

                // Load the XML file in the XmlDocument object
                XMLDBSchema.Load("C:\\CU\\v7.1.0.X\\Libs\\CalnoRix.ZalriVio.Uploader\\Resources\\DBSchema.xml");

                // Create the OrganizationActivitySchemaProvider object
                OrganizationActivitySchemaProvider SchemaProvider = new OrganizationActivitySchemaProvider(XMLSchema, XMLDBSchema);

                // Get the parsed schema
                ZalriVioActivitySchemaDescriptor schema = SchemaProvider.GetSchema();

                // Check the schema object
                Assert.AreEqual(true, schema != null);
            }
            catch (Exception ex)
            {
                // Only the message is traced, not the stack trace, so the test output shows what
                // failed but not where.
                Trace.WriteLine(ex.Message);
                Assert.Fail();
            }
        }
    }
}
