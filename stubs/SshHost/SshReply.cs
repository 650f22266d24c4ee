// Stand-in for a host reached over SSH: what one command answers.
namespace SshHost
{
    public class SshReply
    {
        public SshReply(int exitStatus, string output, string error = "")
        {
            ExitStatus = exitStatus;
            Output = output ?? string.Empty;
            Error = error ?? string.Empty;
        }

        public int ExitStatus { get; }

        public string Output { get; }

        public string Error { get; }
    }
}
