using CalnoRix.ZalriVio.Security;

namespace CalnoRix.ZalriVio.Config
{
    /// <summary>
    /// The private configuration's instructions section: the password that remote assistance
    /// offers to the assisted user (asked for once, then kept here).
    /// </summary>
    public class InstructionsConfig
    {
        public InstructionsConfig()
        {
            oRemoteAssistancePassword = new PasswordString(string.Empty);
        }

        /// <summary>A new section, with no remote assistance password yet.</summary>
        public static InstructionsConfig Default => new InstructionsConfig();

        public PasswordString oRemoteAssistancePassword { get; set; }
    }
}
