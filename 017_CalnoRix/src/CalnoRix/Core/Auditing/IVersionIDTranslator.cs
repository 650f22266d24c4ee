namespace CalnoRix.Core.Auditing
{
    /// <summary>
    /// Turns a script action's version id into the version an audit entry shows; set as a service
    /// so that audit builders can name it as their translator.
    /// </summary>
    public interface IVersionIDTranslator : IAuditValTRanlator
    {
    }
}
