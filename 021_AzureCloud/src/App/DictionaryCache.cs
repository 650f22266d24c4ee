using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CsvHelper;
using CsvHelper.Configuration;

namespace App
{
    /// <summary>
    /// Reads the records of one CSV report file through the class map given, matching headers in
    /// lower case and leaving columns the file lacks unset.
    /// </summary>
    internal sealed class DictionaryCache<TExportData, TClassMap> : ICsvRecordsReader<TExportData, TClassMap>
        where TExportData : class
        where TClassMap : ClassMap<TExportData>
    {
        private static readonly CsvConfiguration Configuration = new CsvConfiguration(CultureInfo.InvariantCulture)
        {
            PrepareHeaderForMatch = args => args.Header.Trim().ToLowerInvariant(),
            MissingFieldFound = null,
            HeaderValidated = null,
        };

        public List<TExportData> ReadRecords(string csv)
        {
            using (var reader = new StreamReader(csv))
            using (var csvReader = new CsvReader(reader, Configuration))
            {
                csvReader.Context.RegisterClassMap<TClassMap>();
                return csvReader.GetRecords<TExportData>().ToList();
            }
        }
    }
}
