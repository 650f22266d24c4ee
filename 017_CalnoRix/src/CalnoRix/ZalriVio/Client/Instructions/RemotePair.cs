/*
 * Plain holder that pairs a Guid with a paAction through settable properties and has no logic of
 * its own.
 */
using CalnoRix.ZalriVio.Instructions;
using System;

namespace CalnoRix.ZalriVio.Client.Instructions
{
    public class RemotePair
    {

        private Guid _guid;
        private paAction _action;
        public Guid guid { get => _guid; set => _guid = value; }
        public paAction action { get => _action; set => _action = value; }

        public RemotePair()
        {
        }

    }



}
