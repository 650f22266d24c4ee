namespace CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders
{
  using CalnoRix.ZalriVio.Client.Streaming.Converters;
  using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
  using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.DataUpdaters;
  using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor;
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// A plain settings holder with no logic or checks of its own. FallbackAdapter is of this same
  /// type, so one adapter can point to another, and that one to a further adapter. The order of the
  /// properties below has no effect.
  /// </summary>
  public class SchemaFieldAdapter
  {
    /// <summary>
    /// This is the four-letter text "NULL", which is not a null reference. Being a const, its value
    /// is copied into any assembly that uses it when that assembly is compiled.
    /// </summary>
    public const string NULL_STR = "NULL";
    /// <summary>
    /// Parameterless so that adapters can be filled in with object initializers. Until they are
    /// set, every reference property here is null, including ValuesMap, which is not created empty.
    /// </summary>
    public SchemaFieldAdapter() { }

    /// <summary>
    /// <para>Gets or sets the column data type.</para>
    /// <para>Can be used when passing data in advanced to the streamer internal server in order to populate the schema
    /// (might be required when streaming less-frequent data - since the schema is transmitted only when it is created - which might occur before other frequent data).</para> 
    /// </summary>
    public InputTablesColumnsType ColumnType { get; set; }

    /// <summary>
    /// Gets or sets the data builder responsible for extracting and formatting the relevant monitoring data
    /// </summary>
    public IFieldDataBuilder DataBuilder { get; set; }

    /// <summary>
    /// Gets or sets the value that would be used when the arrived record doesn't have this specific field.
    /// </summary>
    public object DefaultValue { get; set; }

    /// <summary>
    /// Gets or sets the field updater. In streaming, some of the data points are static and won't be updated, in order to reduce bandwidth.
    /// If IdentityUpdrate is used, probably the other fields aren't going to be used (since we update nothing - don't extract nothing - don't format nothing)
    /// </summary>
    public IFieldDataUpdater FieldUpdater { get; set; }

    /// <summary>
    /// <para>Gets or sets the object which is responsible for converting raw object to semantic value in storage - to keep it bandwidth efficient.</para>
    /// </summary>
    public ISchemaFieldConverter Formatter { get; set; }
    /// <summary>
    /// Gets or sets the name of the column where the extracted value would later streamed to
    /// </summary>
    public string Name { get; set; }
    /// <summary>
    /// Gets or sets the name of the column that represents this record's parent uid entity.
    /// </summary>
    public string ParentEntityFieldName { get; set; }
    /// <summary>
    /// Gets or sets the fallback value extractor. This will be used in case no data is extracted, per specific record.
    /// </summary>
    public SchemaFieldAdapter FallbackAdapter { get; set; }

    /// <summary>
    /// Gets or sets the target .NET type of the field. This is required later in order to distinguish value types in streaming server, so the value would be parsed correctly, instead of being defaulted as string.
    /// </summary>
    public Type TargetType { get; set; }

    /// <summary>
    /// Gets or sets the values map: for converting data values to other values.
    /// </summary>
    public Dictionary<string, string> ValuesMap { get; set; }
    /// <summary>
    /// Being an enum property, this holds the enum's zero value until it is assigned.
    /// </summary>
    public InputTablesSourceType SourceType { get; set; }

    /// <summary>
    /// Gets or sets the record value extracor - to be used when a set of monitoring data should be a consisted set of values which should be extracted as
    /// complete.
    /// </summary>
    public IRecordValueExtractor ValueExtractor { get; set; }
  }
}
