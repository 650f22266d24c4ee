namespace CalnoRix.NTFSPermissions
{
    /// <summary>
    /// How MigrateAcl moves a source account's rules to the target account: add the target's
    /// rules beside the source's, replace the source's rules with the target's, or remove the
    /// source's rules.
    /// </summary>
    public enum MigrationType
    {
        Add,
        Replace,
        Remove
    }
}
