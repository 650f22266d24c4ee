/*
 * Routes trace output into a MessagesListView: Write passes each message to the target's
 * AddMessage, and WriteLine simply calls Write, so no line break is added.
 */
using System.Diagnostics;

namespace CalnoRix.RegMasterUI
{
    using CalnoRix.RegMasterUI.Controls;

    public class CustomTraceListener : TraceListener
    {
        MessagesListView m_target = null;

        public CustomTraceListener(MessagesListView target)
        {
            m_target = target;
        }


        public override void Write(string message)
        {
            m_target.AddMessage(message);

        }

        public override void WriteLine(string message)
        {
            Write(message);
            
        }
    }
}
