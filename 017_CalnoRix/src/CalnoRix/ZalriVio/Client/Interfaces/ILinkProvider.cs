namespace CalnoRix.ZalriVio.Client.Interfaces
{
    /// <summary>
    /// A base of the cloud services director. No caller asks it for anything yet, so it declares
    /// no member.
    /// </summary>
    public interface ILinkProvider
    {
    }
}
