/*
 * Finds a value translator for a requested type. Closed generic types built from
 * EnumValTranslator<> or EnumDescriptionTranslator<> are created with Activator.CreateInstance and
 * cached per closed type under a lock. Any other type, including other generics, is requested from
 * the service director, and the result is returned only if it implements IAuditValTRanlator;
 * otherwise the result is null.
 */
using System;
using System.Collections.Generic;
using CalnoRix.Core.Auditing;

namespace ZalriVio.Auditing;

public class TranslatorResolver : ZalriVio.Auditing.Interfaces.ITranslatorResolver
{
    private readonly CalnoRix.Services.IServiceDirector _serviceDirector;
    private readonly IDictionary<Type, IAuditValTRanlator> _existingTranslators = new Dictionary<Type, IAuditValTRanlator>();
    private object _lockSafeThread = new();

    public TranslatorResolver(CalnoRix.Services.IServiceDirector serviceDirector)
    {
        _serviceDirector = serviceDirector;
    }

    public IAuditValTRanlator Resolve(Type type)
    {
        if (type == null)
        {
            return null;
        }

        if (IsAGenericOfEnumTypeTranslate(type, out var translatorByGeneric))
        {
            return translatorByGeneric;
        }

        var translator = _serviceDirector.GetService(type) as IAuditValTRanlator;

        return translator;
    }

    private bool IsAGenericOfEnumTypeTranslate(Type type, out IAuditValTRanlator translatorByGeneric)
    {
        if (type.IsGenericType)
        {
            // The lock covers lookup, creation and insertion together, so concurrent callers for
            // the same closed type share one instance and the plain Dictionary is never written
            // concurrently.
            lock (_lockSafeThread)
            {
                if (_existingTranslators.TryGetValue(type, out translatorByGeneric))
                {
                    return true;
                }

                var typeGenericDefiniton = type.GetGenericTypeDefinition();
                if (typeGenericDefiniton == typeof(EnumValTranslator<>) ||
                    typeGenericDefiniton == typeof(EnumDescriptionTranslator<>))
                {
                    translatorByGeneric = Activator.CreateInstance(type) as IAuditValTRanlator;
                    _existingTranslators.Add(type, translatorByGeneric);
                    return true;
                }
            }
        }

        translatorByGeneric = null;
        return false;
    }
}
