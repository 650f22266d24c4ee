/*
 * Wraps one vSphere web-service connection. Connect builds a VimService client with a cookie
 * container, fetches the ServiceInstance content, checks that the endpoint is a vCenter and logs
 * in through its session manager. The query methods then build PropertyFilterSpec or PerfQuerySpec
 * objects and send them through the shared Client and ServiceContent. Property queries all pass
 * through doRetrievePropertyEx, which follows continuation tokens until every batch is read. The
 * queries rely on Connect having set Client and ServiceContent. Dispose or the finalizer logs out,
 * disposes the client and removes the certificate-error handler that the constructor attached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Web.Services;
using System.Net.Security;
using Vim25Api;
using System.Web.Services.Protocols;
using System.Threading;
using log4net;
using CalnoRix.Services;
using System.Security.Cryptography;

namespace vCenterAccessor
{
    public class vCenterSession : IDisposable
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private VimService _client;
        private ServiceContent _serviceContent;
        private String _url;
        private Boolean _isImpersonated;

        /// <summary>
        /// True only between a successful Login in Connect and the next Disconnect; Disconnect
        /// calls Logout only while it is set.
        /// </summary>
        private Boolean _connected;
        /// <summary>
        /// Set at the end of Cleanup so later Dispose or finalizer calls return at once; volatile
        /// so a write made on the finalizer thread is seen by other threads.
        /// </summary>
        private volatile Boolean _disposed;
        private object m_DisposeSyncRoot = new object();
        /// <summary>
        /// View created by the PropertySpec overload of QueryContainerView and kept for
        /// DestroyView; each call of that overload replaces the reference held here.
        /// </summary>
        private ManagedObjectReference container;

        public vCenterSession()
        {
            // Subscribes to a static event, so the event holds a reference to this instance until
            // Cleanup removes the handler.
            ServiceDirector.CertificateValidationError += new EventHandler<CertificateValidationErrorEventArgs>(ServiceDirector_CertificateValidationError);
        }

        public vCenterSession(String url)
            : this()
        {
            Url = url;
        }

        ~vCenterSession()
        {
            // Runs only if Dispose was never called, since Dispose suppresses finalization; it
            // still attempts a logout through Disconnect.
            Cleanup(false);
        }
        #region public properties
        public VimService Client
        {
            get { return _client; }
            private set { _client = value; }
        }

        public ServiceContent ServiceContent
        {
            get { return _serviceContent; }
            private set { _serviceContent = value; }
        }

        public String Url
        {
            get { return _url; }
            set
            {
                _url = value;
            }
        }

        public bool IsImpersonated
        {
            get { return _isImpersonated; }
            set
            {
                _isImpersonated = value;
            }
        }
        #endregion

        private void ServiceDirector_CertificateValidationError(object sender, CertificateValidationErrorEventArgs e)
        {
            // Certificate errors are left to the default validation outcome.
        }

        private Boolean CertificateValidation(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        private void Cleanup(bool disposing)
        {
            lock (m_DisposeSyncRoot)
            {
                // Returns early when an earlier call already finished; _disposed is set in the
                // finally below even if the unsubscribe step throws.
                if (_disposed) return;
            }

            try
            {
                // Errors from Disconnect are swallowed so the handler removal below still runs.
                Disconnect();
            }
            catch
            {
            }

            try
            {
                // A newly built delegate removes the earlier subscription because delegates
                // compare equal when their target and method match.
                ServiceDirector.CertificateValidationError -= new EventHandler<CertificateValidationErrorEventArgs>(ServiceDirector_CertificateValidationError);
                Client = null;

                // Only the Dispose path suppresses finalization; from the finalizer the flag is
                // false.
                if (disposing) GC.SuppressFinalize(this);
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                _disposed = true;
            }
        }

        public void Dispose()
        {
            Cleanup(true);
        }

        public void Connect(String userName, String password, bool isTest = false)
        {
            // Tracks the stage reached, so a wrapped failure tells whether fetching the service
            // content or the login failed; it moves to Login only after the endpoint check passes.
            VCenterConnectionErrorType failureType = VCenterConnectionErrorType.GettingServiceContent;
            try
            {
                Client = new VimService();
                Client.Url = this.Url;
                // Timeout is in milliseconds, so each SOAP call may wait up to ten minutes.
                Client.Timeout = 600000;
                // Keeps cookies returned by the server, which carries the login session into later
                // calls on this client; a fresh container on each Connect starts without an old
                // session.
                Client.CookieContainer = new CookieContainer();

                // The ServiceInstance reference is the fixed entry point from which the session,
                // property collector, view and performance managers are all read.
                ManagedObjectReference SVC_INST_REF = new ManagedObjectReference();
                SVC_INST_REF.type = "ServiceInstance";
                SVC_INST_REF.Value = "ServiceInstance";
                ServiceContent = Client.RetrieveServiceContent(SVC_INST_REF);

                // Endpoints whose apiType is not VirtualCenter, such as a standalone host agent,
                // are rejected; this exception passes through the first catch unchanged.
                if (!String.Equals(ServiceContent.about.apiType, "VirtualCenter", StringComparison.OrdinalIgnoreCase))
                    throw new VCenterConnectionException("Supplied endpoint is not a virtual center service.", VCenterConnectionErrorType.ServiceProtocol);

                if (ServiceContent.sessionManager != null)
                {
                    failureType = VCenterConnectionErrorType.Login;
                    Client.Login(ServiceContent.sessionManager, userName, password, null);
                    _connected = true;
                }
                else
                {
                    throw new Exception("Session Manager was not found");
                }
            }
            catch (VCenterConnectionException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Any other failure is wrapped with the URL and the stage held in failureType; for
                // example, a rejected password yields the Login type.
                throw new VCenterConnectionException(string.Format("Failed to connect to {0}", Url), e, failureType);
            }
        }

        public void Disconnect()
        {
            // With no client there is nothing to log out or dispose, so repeated calls do nothing.
            if (Client == null) return;
            try
            {
                // Logout is skipped when Login never succeeded, so no call is made without a
                // session.
                if (_connected)
                {
                    Client.Logout(ServiceContent.sessionManager);
                }
                _connected = false;
                Client.Dispose();
                Client = null;
            }
            catch { }
        }

        public ObjectContent[] QueryContainerView(String morefType, String[] morefProperies)
        {
            // Creates a recursive container view over every object of type morefType below
            // rootFolder; the reference is held only in this local variable.
            ManagedObjectReference container = Client.CreateContainerView(ServiceContent.viewManager, ServiceContent.rootFolder, new String[] { morefType }, true);

            PropertyFilterSpec spec = new PropertyFilterSpec();
            spec.propSet = new PropertySpec[]{new PropertySpec()};
            // A null or empty property list asks for all properties; allSpecified follows all, so
            // the flag is serialised only when true.
            spec.propSet[0].all = (morefProperies == null || morefProperies.Length == 0);
            spec.propSet[0].allSpecified = spec.propSet[0].all;
            spec.propSet[0].type = morefType;
            spec.propSet[0].pathSet = morefProperies;
            spec.objectSet = new ObjectSpec[] { new ObjectSpec() };


            //Create a Traversal to point us to the view
            TraversalSpec tSpec = new TraversalSpec();
            // The traversal follows the view property of the ContainerView, which lists the
            // objects the view holds, so results describe those objects. For example,
            // "VirtualMachine" with {"name"} yields one ObjectContent per virtual machine carrying
            // its name.
            tSpec.name = "view";
            tSpec.path = "view";
            tSpec.skip = false;
            tSpec.type = "ContainerView";

            //Add the object and select set associated with the Traversal
            spec.objectSet[0].obj = container;
            spec.objectSet[0].selectSet = new SelectionSpec[] { tSpec };

            // A null maxObjects leaves the batch size to the server, and doRetrievePropertyEx then
            // reads every batch.
            return doRetrievePropertyEx(new PropertyFilterSpec[] { spec }, null);
        }

        public ObjectContent[] QueryContainerView(PropertySpec[] objectsToRetreived)
        {
            return QueryContainerView(objectsToRetreived, null);
        }

        public ObjectContent[] QueryContainerView(PropertySpec[] objectsToRetreived, ManagedObjectReference container)
        {
            // View types come from each PropertySpec's type, so the view holds every object type
            // that any spec asks about.
            List<String> objToRetrieve = new List<string>();
            foreach (var item in objectsToRetreived)
            {
                objToRetrieve.Add(item.type);
            }

            // A null container scopes the view to the whole inventory from rootFolder.
            if (container == null) container = ServiceContent.rootFolder;
            // The view reference is stored in the field so DestroyView can release it; with no
            // Client it becomes null, and the query below then returns an empty array.
            this.container = Client?.CreateContainerView(ServiceContent.viewManager, container, objToRetrieve.ToArray(), true);

            PropertyFilterSpec spec = new PropertyFilterSpec();
            // The caller's PropertySpec array is used as is, so its type, pathSet and all settings
            // decide what each object returns.
            spec.propSet = objectsToRetreived;
            spec.objectSet = new ObjectSpec[] { new ObjectSpec() };

            //Create a Traversal to point us to the view
            TraversalSpec tSpec = new TraversalSpec();
            tSpec.name = "view";
            tSpec.path = "view";
            tSpec.skip = false;
            tSpec.type = "ContainerView";

            //Add the object and select set associated with the Traversal
            spec.objectSet[0].obj = this.container;
            spec.objectSet[0].selectSet = new SelectionSpec[] { tSpec };


            return doRetrievePropertyEx(new PropertyFilterSpec[] { spec }, null);
        }

        public void DestroyView()
        {
            try
            {
                // Only a view made by the PropertySpec overload of QueryContainerView is tracked
                // here.
                if (container != null)
                {
                    Client?.DestroyView(container);
                    container = null;
                }
            }
            catch (Exception error)
            {
                // Errors are logged rather than thrown; the finally clears the field either way,
                // so a failed destroy is not retried.
                log.Error("Couldn't destory view : ", error);
            }
            finally
            {
                container = null;
            }
        }

        public ObjectContent[] GetObjectProperties(ManagedObjectReference mobj, String[] properties)
        {
            // A null reference is rejected before any request is built.
            if (mobj == null)
                throw new ArgumentException();

            PropertyFilterSpec spec = new PropertyFilterSpec();
            spec.propSet = new PropertySpec[] {new PropertySpec()};
            // An empty or null list means all properties; the spec type is taken from the
            // reference itself, so the requested paths are matched against the object's own class.
            spec.propSet[0].all = (properties == null || properties.Length == 0);
            spec.propSet[0].allSpecified = (spec.propSet[0].all);
            spec.propSet[0].type = mobj.type;
            spec.propSet[0].pathSet = properties;
            spec.objectSet = new ObjectSpec[] {new ObjectSpec()};
            spec.objectSet[0].obj = mobj;
            // No selectSet is given, so only this one object is read, not anything it refers to.
            spec.objectSet[0].skip = false;
            return doRetrievePropertyEx(new PropertyFilterSpec[] { spec }, null);
        }

        private ObjectContent[] doRetrievePropertyEx(PropertyFilterSpec[] _specSet_, Nullable<int> maxObjects)
        {
            // maxObjectsSpecified follows HasValue, so a null maxObjects leaves the batch size to
            // the server while a number caps each batch.
            List<ObjectContent> res = new List<ObjectContent>();

            // Retrieve contents from the server
            RetrieveResult rslts = Client?.RetrievePropertiesEx(ServiceContent.propertyCollector, _specSet_, new RetrieveOptions() { maxObjects = maxObjects.GetValueOrDefault(), maxObjectsSpecified = maxObjects.HasValue });

            // rslts is null when Client is null because of the null-conditional call; in that case
            // an empty array is returned.
            if (rslts != null)
            {
                String token = rslts.token;
                res.AddRange(rslts.objects);
                // Retrieve the next set of objects if result is limited
                while (token != null && !String.Empty.Equals(token))
                {
                    // Each non-empty token fetches the next batch, and results are appended in the
                    // order received. For example, 250 objects in batches of 100 take the first
                    // call plus two continuations and return 100+100+50.
                    rslts = Client?.ContinueRetrievePropertiesEx(ServiceContent.propertyCollector, token);
                    if (rslts != null)
                    {
                        token = rslts.token;
                        res.AddRange(rslts.objects);
                    }
                    else
                    {
                        // A missing result partway through, for example when Client becomes null
                        // between calls, throws rather than returning a partial array.
                        throw new VCenterConnectionException("An error occurred while querying performance metrics.", VCenterConnectionErrorType.QueryPerfMetrics);
                    }
                }
            }

            return res.ToArray();
        }

        public Dictionary<Int32, PerfCounterInfo> GetPerformaceCounters()
        {
            Dictionary<Int32, PerfCounterInfo> result = new Dictionary<Int32, PerfCounterInfo>();
            PerfCounterInfo[] infos = null;
            try
            {
                // The perfCounter property of the performance manager lists the counters the
                // server defines.
                ObjectContent[] objContent = GetObjectProperties(ServiceContent.perfManager, new String[] { "perfCounter" });

                // Missing content or an empty property set leaves infos null, and an empty
                // dictionary is returned.
                if (objContent?.Length > 0 && objContent[0].propSet?.Length > 0)
                {
                    infos = objContent[0].propSet[0].val as PerfCounterInfo[];
                }

                if (infos != null)
                {
                    foreach (PerfCounterInfo cInfo in infos)
                    {
                        // Keyed by counter key; a repeated key keeps the last entry.
                        result[cInfo.key] = cInfo;
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, including a call made with no connection, is wrapped with the
                // QueryPerfManager type.
                throw new VCenterConnectionException("Failed to query performance manager", e, VCenterConnectionErrorType.QueryPerfManager);
            }

            return result;
        }

        public PerfProviderSummary GetPerformaceProviderSummary(ManagedObjectReference mor)
        {
            return Client.QueryPerfProviderSummary(ServiceContent.perfManager, mor);
        }

        public Dictionary<int, PerfMetricId> GetObjectMetrics(ManagedObjectReference mor, int refreshRate, Hashtable lookup)
        {
            Dictionary<int, PerfMetricId> metrics = new Dictionary<int, PerfMetricId>();
            // Begin and end times are passed with their Specified flags false, so no time window
            // is sent; refreshRate is sent as the interval id.
            PerfMetricId[] available = Client.QueryAvailablePerfMetric(ServiceContent.perfManager, mor, DateTime.MinValue, false, DateTime.MaxValue, false, refreshRate, true);
            foreach (var metric in available)
            {
                // A null lookup keeps every metric. Otherwise Hashtable.Contains matches keys with
                // Equals, so the keys must be boxed Int32 counter ids to match.
                if (lookup != null)
                {
                    if (lookup.Contains(metric.counterId))
                    {
                        // Entries that share a counterId, such as per-instance ones, overwrite
                        // each other, leaving the last one.
                        metrics[metric.counterId] = metric;
                    }
                }
                else
                {
                    metrics[metric.counterId] = metric;
                }
            }

            return metrics;
        }

        public List<PerfEntityMetric> CollectObjectMetrics(ManagedObjectReference mor, PerfMetricId[] metricIds, int maxSamples, int refreshRate)
        {
            PerfQuerySpec qSpec = new PerfQuerySpec();
            qSpec.entity = mor;
            // Both Specified flags are set so that maxSample and intervalId are serialised;
            // otherwise the server would ignore them.
            qSpec.maxSample = maxSamples;
            qSpec.maxSampleSpecified = true;
            qSpec.metricId = metricIds;
            qSpec.intervalId = refreshRate;
            qSpec.intervalIdSpecified = true;
            PerfQuerySpec[] pqsArray = new PerfQuerySpec[] { qSpec };

            PerfEntityMetricBase[] result = Client.QueryPerf(ServiceContent.perfManager, pqsArray);
            List<PerfEntityMetric> collect = new List<PerfEntityMetric>();
            foreach (var item in result)
            {
                // Only PerfEntityMetric results are kept; other PerfEntityMetricBase subtypes,
                // such as the CSV form, are dropped.
                PerfEntityMetric metrics = item as PerfEntityMetric;
                if (metrics != null)
                {
                    collect.Add(metrics);
                }
            }

            return collect;
        }

        internal PerfEntityMetricBase[] QueryPerformanceData(PerfQuerySpec[] pqsArray)
        {
            try
            {
                // A disconnected session returns null instead of throwing, so callers must check
                // for null.
                if (Client == null)
                {
                    return null;
                }

                return Client.QueryPerf(ServiceContent.perfManager, pqsArray);
            }
            catch (Exception error)
            {
                // Errors are wrapped with the QueryPerfMetrics type, keeping the original as the
                // inner exception.
                throw new VCenterConnectionException("An error occurred while querying performance metrics.", error, VCenterConnectionErrorType.QueryPerfMetrics);
            }
        }

        /// <summary>
        /// Gets the contents of the given root object and, when recursing, of all objects beneath it.
        /// </summary>
        public ObjectContent[] GetContentsRecursively(
                ManagedObjectReference root
                , PropertySpec[] propspecary
                , Boolean recurse)
        {
            var collector = ServiceContent.propertyCollector;

            var mobj = root;

            // A null root starts the walk at rootFolder, which covers the whole inventory.
            if (mobj == null)
            {
                mobj = ServiceContent.rootFolder;
            }

            SelectionSpec[] selectionSpecs = null;

            // Without recursion no selectSet is set, and only the root object itself is read.
            if (recurse)
                selectionSpecs = buildFullTraversal();

            // object spec
            ObjectSpec objSpec = new ObjectSpec();
            objSpec.obj = mobj;
            objSpec.skip = false;
            objSpec.selectSet = selectionSpecs;

            // property filter spec
            PropertyFilterSpec propfilterspec = new PropertyFilterSpec();
            // The caller's PropertySpecs choose which object types and properties are returned.
            propfilterspec.propSet = propspecary;
            propfilterspec.objectSet = new ObjectSpec[] { objSpec };

            return (doRetrievePropertyEx(new PropertyFilterSpec[] { propfilterspec }, null));
        }

        /// <summary>
        /// Gets the contents of the given root object and, when recursing, of all objects beneath it, limited per batch to maxObjects.
        /// </summary>
        public ObjectContent[] GetContentsRecursively(
                ManagedObjectReference root
                , PropertySpec[] propspecary
                , Boolean recurse
                , int maxObjects)
        {
            var collector = ServiceContent.propertyCollector;

            var mobj = root;

            if (mobj == null)
            {
                mobj = ServiceContent.rootFolder;
            }

            SelectionSpec[] selectionSpecs = null;

            if (recurse)
                selectionSpecs = buildFullTraversal();

            // object spec
            ObjectSpec objSpec = new ObjectSpec();
            objSpec.obj = mobj;
            objSpec.skip = false;
            objSpec.selectSet = selectionSpecs;

            // property filter spec
            PropertyFilterSpec propfilterspec = new PropertyFilterSpec();
            propfilterspec.propSet = propspecary;
            propfilterspec.objectSet = new ObjectSpec[] { objSpec };

            // maxObjects caps only each round trip; doRetrievePropertyEx keeps following tokens,
            // so all matching objects still come back.
            return (doRetrievePropertyEx(new PropertyFilterSpec[] { propfilterspec }, maxObjects));
        }

        /// <summary>
        /// Constructs SelectionSpecs searching all datacenters and folder levels from rootFolder.
        /// </summary>
        public SelectionSpec[] buildFullTraversal()
        {
            // Recurse through all resource pools

            //From: ResourcePool
            TraversalSpec rpToVm = new TraversalSpec();
            // Specs refer to one another by name: a SelectionSpec that carries only a name points
            // to the TraversalSpec with that name, so the names here must stay in step with every
            // reference below.
            rpToVm.name = "rpToVm";
            rpToVm.type = "ResourcePool";
            rpToVm.path = "vm";
            rpToVm.skip = false;
            rpToVm.skipSpecified = true;

            //From:ResourcePool
            TraversalSpec rpToRp = new TraversalSpec();
            rpToRp.name = "rpToRp";
            rpToRp.type = "ResourcePool";
            rpToRp.path = "resourcePool";
            rpToRp.skip = false;
            rpToRp.skipSpecified = true;
            // rpToRp lists itself, so nested resource pools are followed to any depth, and each
            // pool's vm list is visited too.
            rpToRp.selectSet = new SelectionSpec[] { new SelectionSpec(), new SelectionSpec() };
            rpToRp.selectSet[0].name = "rpToRp";
            rpToRp.selectSet[1].name = "rpToVm";



            // Recurse through all ComputeResources
            //From: ComputeResource
            TraversalSpec crToRp = new TraversalSpec();
            crToRp.name = "crToRp";
            crToRp.type = "ComputeResource";
            crToRp.path = "resourcePool";
            crToRp.skip = false;
            crToRp.skipSpecified = true;
            // From a compute resource the walk enters its resourcePool and then reuses the pool
            // traversals above.
            crToRp.selectSet = new SelectionSpec[] { new SelectionSpec(), new SelectionSpec() };
            crToRp.selectSet[0].name = "rpToRp";
            crToRp.selectSet[1].name = "rpToVm";

            //From: ComputeResource
            TraversalSpec crToH = new TraversalSpec();
            crToH.name = "crToH";
            crToH.type = "ComputeResource";
            crToH.path = "host";
            crToH.skip = false;
            crToH.skipSpecified = true;



            // Recurse the folders 
            //From: Datacenter
            TraversalSpec dcToHf = new TraversalSpec();
            dcToHf.name = "dcToHf";
            dcToHf.type = "Datacenter";
            dcToHf.path = "hostFolder";
            dcToHf.skip = false;
            // Each datacenter folder hands back to visitFolders, so the folder walk continues
            // inside it.
            dcToHf.selectSet = new SelectionSpec[] { new SelectionSpec() };
            dcToHf.selectSet[0].name = "visitFolders";

            //From: Datacenter
            TraversalSpec dcToVmf = new TraversalSpec();
            dcToVmf.name = "dcToVmf";
            dcToVmf.type = "Datacenter";
            dcToVmf.path = "vmFolder";
            dcToVmf.skip = false;
            dcToVmf.skipSpecified = true;
            dcToVmf.selectSet = new SelectionSpec[] { new SelectionSpec() };
            dcToVmf.selectSet[0].name = "visitFolders";

            //From: HostSystem
            TraversalSpec HToVm = new TraversalSpec();
            HToVm.name = "HToVm";
            HToVm.type = "HostSystem";
            HToVm.path = "vm";
            HToVm.skip = false;
            HToVm.skipSpecified = true;
            HToVm.selectSet = new SelectionSpec[] { new SelectionSpec() };
            HToVm.selectSet[0].name = "visitFolders";

            //From: Datacenter
            TraversalSpec dctonw = new TraversalSpec();
            dctonw.name = "dctonw";
            dctonw.type = "Datacenter";
            dctonw.path = "networkFolder";
            dctonw.skip = false;
            dctonw.skipSpecified = true;
            dctonw.selectSet = new SelectionSpec[] { new SelectionSpec() };
            dctonw.selectSet[0].name = "visitFolders";



            //Recurse all Folders going to child entities
            TraversalSpec visitFolders = new TraversalSpec();
            visitFolders.name = "visitFolders";
            visitFolders.type = "Folder";
            visitFolders.path = "childEntity";
            visitFolders.skip = false;
            visitFolders.skipSpecified = true;
            // visitFolders is the hub: it re-enters itself for subfolders and names every other
            // traversal, so each one is taken when a child entity has that traversal's type.
            visitFolders.selectSet = new SelectionSpec[] { new SelectionSpec(), new SelectionSpec(), new SelectionSpec(), new SelectionSpec(), new SelectionSpec(), new SelectionSpec(), new SelectionSpec(), new SelectionSpec() };
            visitFolders.selectSet[0].name = "visitFolders";
            visitFolders.selectSet[1].name = "dcToHf";
            visitFolders.selectSet[2].name = "dcToVmf";
            visitFolders.selectSet[3].name = "crToH";
            visitFolders.selectSet[4].name = "crToRp";
            visitFolders.selectSet[5].name = "HToVm";
            visitFolders.selectSet[6].name = "rpToVm";
            visitFolders.selectSet[7].name = "dctonw";

            // Return the pipeline
            return new SelectionSpec[] { visitFolders, dcToVmf, dctonw, dcToHf, crToH, crToRp, rpToRp, HToVm, rpToVm };

        }
    }
}
