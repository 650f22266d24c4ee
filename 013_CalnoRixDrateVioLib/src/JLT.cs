using System;

namespace CalnoRix.DrateVio.Lib
{
    /// <summary>
    /// a template that provides the type of its data model.
    /// </summary>
    internal interface JLT
    {
        /// <summary>
        /// the type of the model the template works with.
        /// </summary>
        Type ModelType { get; }
    }
}
