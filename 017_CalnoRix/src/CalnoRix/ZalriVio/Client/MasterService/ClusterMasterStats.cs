/*
 * Empty type that serves only as the model parameter of the master stats builder; the stat lambdas
 * never read it and take their values from the identifier service instead.
 */
using Grpc.Core;
using log4net;
using Calnorix.ZalriVio.Master.Client;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Headers;
using CalnoRix.ZalriVio.Client.MasterService;
using CalnoRix.ZalriVio.Communication.Services;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.Common.LoggingUtils;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;

namespace CalnoRix.ZalriVio.Client.MasterService
{
    public class ClusterMasterStats
    {
    }
}
