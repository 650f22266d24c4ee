using System;
using System.ComponentModel;

namespace ZalriVio.Auditing.Models;

/// <summary>
/// Settings for one audited property: its title, where to find it, and when it should be recorded.
/// </summary>
public class AuditablePropertyDescriptor<TModel> : PropertyDescriptor
{
    private string _title;
    private bool _auditOnlyIfChanged;
    private bool _isAddedByDefault;
    private Type _specificModelType;
    private Func<TModel, bool> _condition;

    public AuditablePropertyDescriptor()
    {
    }

    public string Title
    {
        get =>
            _title;
        set =>
            _title = value;
    }

    public bool AuditOnlyIfChanged
    {
        get =>
            _auditOnlyIfChanged;
        set =>
            _auditOnlyIfChanged = value;
    }

    public bool IsAddedByDefault
    {
        get =>
            _isAddedByDefault;
        set =>
            _isAddedByDefault = value;
    }

    /// <summary>
    /// If this property should only measured over a certain type
    /// </summary>
    public Type SpecificModelType
    {
        get =>
            _specificModelType;
        set =>
            _specificModelType = value;
    }

    /// <summary>
    /// This condition can be applied if the proeprty should only be taken into account when the condition is met
    /// </summary>
    public Func<TModel, bool> Condition
    {
        get =>
            _condition;
        set =>
            _condition = value;
    }
}
