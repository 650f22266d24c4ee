/*
 * Decides whether a script argument has to be asked of the user: only when it is neither an
 * automatic nor a combo credential and has no default value.
 */
using System;
using CalnoRix.ZalriVio.Store.Domain;

namespace CalnoRix.ZalriVio.Store
{
    public static class SbaArgumentDescriptorExtensions
    {
        public static bool RequiresUserInput(this SBAArgumentDescriptor argumentDescriptor) =>
            argumentDescriptor.eArgumentType != global::ZalriVio.Common.Enums.ScriptArgumentType.AutomaticCredential &&
            argumentDescriptor.eArgumentType != global::ZalriVio.Common.Enums.ScriptArgumentType.ComboCredential &&
            String.IsNullOrEmpty(argumentDescriptor.DefaultValue);
    }
}
