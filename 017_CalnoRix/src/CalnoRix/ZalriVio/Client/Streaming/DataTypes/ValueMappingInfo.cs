/*
 * Maps one input string to one output string. The parameterless constructor leaves both null until
 * the properties are set.
 */
namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public class ValueMappingInfo
    {
        public ValueMappingInfo()
        {
            
        }

        public ValueMappingInfo(string inputValue, string outputValue)
        {
            InputValue = inputValue;
            OutputValue = outputValue;
        }

        public string InputValue { get; set; }
        public string OutputValue { get; set; }
    }
}
