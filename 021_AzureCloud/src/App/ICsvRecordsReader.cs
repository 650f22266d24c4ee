using System.Collections.Generic;
using CsvHelper.Configuration;

namespace App
{
    /// <summary>
    /// Deserialize csv string into list of objects of specified type TExportData.
    /// Uses CsvHelper (https://www.nuget.org/packages/CsvHelper/) for deserialization of CSV strings into objects.
    /// TClassMap must be class map implementation for the TExportData type.  
    /// </summary>
    internal interface ICsvRecordsReader<TExportData, TClassMap>
      where TExportData : class
      where TClassMap : ClassMap<TExportData>
    {
        List<TExportData> ReadRecords(string csv);
    }
}
