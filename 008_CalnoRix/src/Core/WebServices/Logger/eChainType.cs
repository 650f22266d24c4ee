namespace CalnoRix.Core.WebServices.Logger
{
    /// <summary>
    /// The upload chain an uploader activity belongs to.
    /// </summary>
    public enum eChainType
    {
    }
}
