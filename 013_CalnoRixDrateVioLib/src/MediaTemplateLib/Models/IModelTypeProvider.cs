/*
 * Implementers expose a Type through one get-only property, nothing else.
 */
using System;

namespace MediaTemplateLib.Models
{
    internal interface IModelTypeProvider
    {
        Type ModelType { get; }
    }
}
