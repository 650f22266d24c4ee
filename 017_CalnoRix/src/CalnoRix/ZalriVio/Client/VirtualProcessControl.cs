/*
 * Process control for an agent with no local process. It always reports not running and declares
 * no ETW manifests. Start, Stop, Install and Upgrade all throw NotImplementedException, so callers
 * must not invoke them on this type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client
{
    public class VirtualProcessControl : paProcessControl
    {
        public VirtualProcessControl() : base() { }
        protected override IEnumerable<ETW.EtwManifestDescriptor> EtwManifests
        {
            // An empty sequence rather than null, so callers can enumerate it without a null
            // check.
            get { return Enumerable.Empty<ETW.EtwManifestDescriptor>(); }
        }
        public override bool IsRunning()
        {
            return false;
        }
        public override void Start()
        {
            throw new NotImplementedException("Cannot start a virtual agent");
        }

        public override void Stop()
        {
            throw new NotImplementedException("Cannot stop a virtual agent");
        }

        public override void Install()
        {
            throw new NotImplementedException("Cannot install a virtual agent");
        }

        public override void Upgrade()
        {
            throw new NotImplementedException("Cannot upgrade a virtual agent");
        }

    }
}
