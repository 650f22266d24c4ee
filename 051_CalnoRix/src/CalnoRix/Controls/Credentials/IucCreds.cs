namespace CalnoRix.Controls.Credentials
{
    /// <summary>
    /// A credentials entry control (ucCloudCreds). No caller reaches the controls through it yet,
    /// so it names no members.
    /// </summary>
    public interface IucCreds
    {
    }
}
