namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Name of the default preset of a table: the first of its default presets names and the
        /// key the presets store looks the default layout up by.
        /// </summary>
        private const string DefaultPresetName = "Default";

        /// <summary>
        /// Name of the custom preset of a table, always the second of its default presets names.
        /// </summary>
        private const string CustomPresetName = "Custom";
    }
}
