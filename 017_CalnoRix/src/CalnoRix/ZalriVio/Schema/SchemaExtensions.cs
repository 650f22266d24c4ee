/*
 * Extension methods on field descriptors: one defers the reverse-counter check to the schema
 * factory by column type, one reads the stored counter descriptor.
 */
namespace CalnoRix.ZalriVio.Schema
{
  using System;
  using CalnoRix.ZalriVio.Client;

  public static class SchemaExtensions
  {
    public static Boolean IsReverseCounter(this ZalriVioFieldDescriptor field)
    {
      return 
        ConsoleSchemaFactory.IsReverseCounter(
          field.ColumnType);
    }
    public static CounterDescriptor GetCounterDescriptor(this ZalriVioFieldDescriptor field)
    {
      // The "as" cast returns null when the stored setting is not a CounterDescriptor.
      return field.Settings["CounterDescriptor"] as CounterDescriptor;
    }

  }

} // end of namespace
