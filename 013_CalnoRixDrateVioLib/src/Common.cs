/*
 * Shared declarations: a contract for building a template from its descriptor and input values,
 * numeric execution error codes, a two-value resource kind, and an interface through which a model
 * wrapper names its model type.
 */
using System;
using System.Collections.Generic;
using CalnoRix.Security;
using System.Management;

namespace CalnoRix.DrateVio.Lib
{
    public interface ITemplateActivator
    {
        Templates.TemplateBase CreateInstance(TemplateDescriptor templateDesc, Dictionary<string, object> inputValuesDict);
    }

    public enum GarvidexExecutionErros
    {
        General = 0,
        ImpersonationFailed = 1,
        Timeout = 2,
        EvaluateScore = 3,
        FileExist = 4,
        RegistryValue = 5,
        ServiceStartupType = 6,
        ServiceStatus = 7,
        NetworkShare = 8
    }

    public enum GARVIDEXResourceType
    {
        Folder = 0,
        Computer = 1
    }

    internal interface IModelWrapper
    {
        Type ModelType { get; } 
    }
}
