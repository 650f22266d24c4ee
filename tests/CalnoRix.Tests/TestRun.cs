using Xunit;

// The test collections run one after another: run beside the other collections, the tests of the
// stand-in servers (XenServer, vCenter, the OData host) now and then time out waiting for an answer.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
