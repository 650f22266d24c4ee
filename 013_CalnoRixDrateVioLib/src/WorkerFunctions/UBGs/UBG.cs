/*
 * Declares an internal interface whose implementers expose a runtime Type through a read-only
 * property.
 */
using CalnoRix.DrateVio.Lib.KendoUI;
using CalnoRix.DrateVio.Lib.WorkerFunctions.ContentRetrievers;
using CalnoRix.DrateVio.Lib.WorkerFunctions.Schema;
using System;

namespace CalnoRix.DrateVio.Lib.WorkerFunctions.UBGs
{
    using System;
    interface UBG 
    {
        /// <summary>
        /// Has a getter only, so callers can read the Type but cannot assign it.
        /// </summary>
        Type ModelType { get; }
    }
}
