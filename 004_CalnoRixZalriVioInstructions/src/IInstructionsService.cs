/*
 * Declares the values that say where an action executes, and the WCF service contract for reading
 * and saving configured instructions, building URLs and checking the connection. Every operation
 * except CheckConnection takes one request object and returns one matching response object.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// DataContractSerializer writes EnumMember values by name, so renaming a member changes what
    /// goes over the wire.
    /// </summary>
    [DataContract]
    public enum eActionExecutionContext
    {
        [EnumMember]
        Agent = 0,
        [EnumMember]
        Console = 1,
        [EnumMember]
        Session = 2,
        [EnumMember]
        OtherAgent = 3,
        [EnumMember]
        CitrixVda = 4,
        [EnumMember]
        CitrixDdc = 5
    }

    [ServiceContract(Namespace = "http://instructions.example")]
    public interface IInstructionsService
    {
        [OperationContract]
        GetConfiguredInstructionsResponse GetConfiguredInstructions(GetConfiguredInstructionsRequest request);

        [OperationContract]
        SaveConfiguredInstructionsResponse SaveConfiguredInstructions(SaveConfiguredInstructionsRequest request);

        [OperationContract]
        BuildUrlResponse BuildUrlForInstruction(BuildUrlRequest request);

        [OperationContract]
        BuildUrlForSolveResponse BuildUrlForSolve(BuildUrlForSolveRequest request);

        /// <summary>
        /// verifies the service is active for the connection owner
        /// </summary>
        [OperationContract]
        Boolean CheckConnection();
    }

}
