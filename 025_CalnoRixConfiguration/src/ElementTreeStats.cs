/*
 * Three public counters describing an element tree, kept as plain mutable fields.
 */
namespace CalnoRix.Configuration
{
    public class ElementTreeStats
    {
        public int TotalObjects;
        public int TotalElements;
        public int LiveObjectCount;
    }
}
