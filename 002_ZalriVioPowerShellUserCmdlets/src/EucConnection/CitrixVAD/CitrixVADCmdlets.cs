/*
 * Exposes get, add, remove and update of Citrix VAD connection records as PowerShell cmdlets. Each
 * ProcessRecord copies its bound parameters into a request or an ID. It then hands a lambda to the
 * inherited InvokeServiceMethod, which supplies the service object that the lambda calls.
 * Asynchronous service calls are blocked on with GetAwaiter().GetResult(), because ProcessRecord
 * is synchronous and the call has to finish before it returns. Every class overrides
 * WriteSuccessMessage with an empty body, so nothing is written there and output comes from the
 * WriteObject calls inside the lambdas.
 */
using ZalriVio.PowerShell.Common.Contract.EucConnection;
using ZalriVio.PowerShell.Common.Contract.EucConnection.CitrixVAD;
using ZalriVio.PowerShell.Common.Contract.EucConnection.Data;
using System.Collections.Generic;
using System.Management.Automation;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShell.Common.Interfaces;

namespace ZalriVio.PowerShell.User.Cmdlets.EucConnection.CitrixVAD
{
    [Cmdlet(VerbsCommon.Get, "CUCitrixConnection")]
    public class GetCuCitrixConnection : ZalriVioPSCmdlet
    {
        /// <summary>
        /// Positions start at 1, so the first unnamed argument binds to Id.
        /// </summary>
        [Parameter(Mandatory = true, Position = 1)]
        public string Id { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod(s =>
            {
                // This call is synchronous, unlike the add, remove and update calls in this file;
                // a null result means no connection matched the ID.
                var connection = s.GetCitrixConnection(this.Id);
                // A missing ID yields a plain string on the output stream rather than an error
                // record. Callers piping the result therefore receive either a string or a
                // connection object.
                if (connection == null)
                {
                    this.WriteObject($"Citrix VAD connection with {this.Id} ID wasn't found");
                }
                else
                {
                    this.WriteObject(connection);
                }
            });
        }

        protected override void WriteSuccessMessage()
        {
        }
    }

    [Cmdlet(VerbsCommon.Add, "CUCitrixConnection")]
    public class AddCuCitrixConnection : ZalriVioPSCmdlet
    {
        #region Parameters
        [Parameter(Mandatory = true, Position = 1)]
        public string BrokerAddress { get; set; }
        [Parameter(Mandatory = true, Position = 2)]
        public int BrokerPort { get; set; }
        [Parameter(Mandatory = false, Position = 3)]
        public string SiteName { get; set; }
        [Parameter(Mandatory = true, Position = 4)]
        public string Credentials { get; set; }
        [Parameter(Mandatory = true, Position = 5)]
        public List<string> DataCollectorNames { get; set; }
        [Parameter(Mandatory = false, Position = 6)]
        public List<string> FailoverList { get; set; }

        #endregion

        protected override void ProcessRecord()
        {
            // Built before InvokeServiceMethod runs, from parameters already bound; the optional
            // SiteName and FailoverList stay null when omitted.
            var con = new AddCitrixConnectionRequest
            {
                BrokerAddress = this.BrokerAddress,
                BrokerPort = this.BrokerPort,
                SiteName = this.SiteName,
                Credentials = this.Credentials,
                DataCollectorNames = this.DataCollectorNames,
                FailoverList = this.FailoverList
            };

            InvokeServiceMethod(s =>
            {
                // GetResult rethrows the task's original exception instead of wrapping it in an
                // AggregateException.
                var addedConnection = s.AddCitrixConnection(con).GetAwaiter().GetResult();
                this.WriteObject(addedConnection);
            });
        }

        protected override void WriteSuccessMessage()
        {
        }
    }

    [Cmdlet(VerbsCommon.Remove, "CUCitrixConnection")]
    public class RemoveCuCitrixConnection : ZalriVioPSCmdlet
    {
        [Parameter(Mandatory = true, Position = 1)]
        public string Id { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod(s =>
            {
                s.RemoveCitrixConnection(this.Id).GetAwaiter().GetResult();
                // Reached only when the removal call returned without throwing, so the success
                // text follows a completed call.
                this.WriteObject($"Citrix VAD connection with {this.Id} ID was successfully removed");
            });
        }

        protected override void WriteSuccessMessage()
        {
        }
    }

    [Cmdlet(VerbsData.Update, "CUCitrixConnection")]
    public class UpdateCuCitrixConnection : ZalriVioPSCmdlet
    {
        [Parameter(Mandatory = true, Position = 1)]
        public string Id { get; set; }
        /// <summary>
        /// Nullable, so an omitted port reaches the request as null rather than 0; the
        /// reference-typed optional parameters below are likewise null when omitted.
        /// </summary>
        [Parameter(Mandatory = false, Position = 2)]
        public int? BrokerPort { get; set; }
        [Parameter(Mandatory = false, Position = 3)]
        public string SiteName { get; set; }
        [Parameter(Mandatory = false, Position = 4)]
        public string Credentials { get; set; }
        [Parameter(Mandatory = false, Position = 5)]
        public List<string> DataCollectorNames { get; set; }
        [Parameter(Mandatory = false, Position = 6)]
        public List<string> FailoverList { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod(s =>
            {
                var request = new UpdateCitrixConnectionRequest
                {
                    Id = this.Id,
                    BrokerPort = this.BrokerPort,
                    SiteName = this.SiteName,
                    Credentials = this.Credentials,
                    DataCollectorNames = this.DataCollectorNames,
                    FailoverList = this.FailoverList
                };

                // The result is discarded and nothing is written, so a successful update produces
                // no pipeline output.
                s.UpdateCitrixConnection(request).GetAwaiter().GetResult();
            });
        }

        protected override void WriteSuccessMessage()
        {
        }
    }
}
