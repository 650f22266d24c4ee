/*
 * Defines an exception that carries only a message, passed unchanged to the base Exception.
 */
using System;

namespace paConsole.UI.LoginWizards
{
    public class PortSelectionException : Exception
    {
        public PortSelectionException(string message) : base(message)
        {
        }
    }
}
