/*
 * Fetches an activity schema descriptor from an uploader service for one database and identifier.
 * RetrieveSchema first checks that the service, uploader info and connection name were set through
 * the public properties. It then builds a GetSchemaRequest from those properties and the requested
 * schema version. A missing setting, a null or failed response and any thrown exception all end in
 * ZalriVioActivitySchemaDescriptor.Empty plus a log entry, so callers see failures only as Empty
 * and never as an exception.
 */
using System;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using CalnoRix.ZalriVio.Client.Converters;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Schema;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader
{
    public class RetrieveSchemaService : IRetrieveSchemaService
    {
        protected readonly log4net.ILog _log = log4net.LogManager.GetLogger("RetrieveSchemaService");

        /// <summary>
        /// A null log keeps the logger named after the class.
        /// </summary>
        public RetrieveSchemaService(log4net.ILog log = null)
        {
            _log = log ?? _log;
        }

        /// <summary>
        /// Throws rather than returning an empty name; RetrieveSchema reads it only after
        /// ValidatDBConnectionName has passed, so it does not throw there.
        /// </summary>
        public string DBFriendlyName
        {
            get
            {
                if (string.IsNullOrEmpty(DBConnectionName))
                {
                    throw new DBNameIsNullException("SQL Data Base name is empty.");
                }

                return DBConnectionName;
            }
        }

        public Calnorix.ZalriVio.Master.Client.Identifier Identifier { get; set; }
        public string DBConnectionName { get; set; }

        public UploaderInfo Info { get; set; }

        public IUploaderService HRUploaderService { get; set; }

        protected bool ValidatDBConnectionName()
        {
            bool result = !String.IsNullOrEmpty(DBConnectionName);
            if (!result)
            {
                _log.ErrorFormat("Connection string validaton failed.");
            }
            return result;
        }

        public virtual ZalriVioActivitySchemaDescriptor RetrieveSchema(SchemaVersion schemaVersion)
        {
            try
            {
                // Because of short-circuit order, the name is validated, and its error logged,
                // only when both the service and the info are set.
                if (HRUploaderService == null || Info == null || !ValidatDBConnectionName())
                {
                    _log.Warn(String.Format(
                            "Retrieve Empty Schema: DBConnectionName was {0}, service was null: {1}, Uploader Info was null: {2}.",
                            DBConnectionName, HRUploaderService == null, Info == null));
                    return ZalriVioActivitySchemaDescriptor.Empty;
                }

                GetSchemaRequest request = new GetSchemaRequest();
                request.DBFriendlyName = DBFriendlyName;
                request.Identifier = MasterWS2MasterBrokerConverter.Convert2MasterWSType(Identifier);
                // Identifier is not among the checks above; when it is null this line throws and
                // the catch returns Empty.
                request.OrgId = Identifier.OrganizationId;
                request.Version = schemaVersion;

                GetSchemaResponse schemaResponse = HRUploaderService.GetSchema(request);
                // Both failure cases throw so that the single catch below logs them and returns
                // Empty.
                if (schemaResponse == null)
                {
                    throw new Exception("Historical Reporting get schema query returned empty.");
                }
                else if (!schemaResponse.IsSuccess)
                {
                    throw new Exception(String.Format("Historical Reporting get schema query returned with error.\r\nError Description: '{0}' Error Code: '{1}'", schemaResponse.ErrorDescription,
                        schemaResponse.ErrorCode));
                }

                return schemaResponse.SchemaDescriptor;
            }
            catch (Exception e)
            {
                _log.Error("An error occurred while getting schema descriptor.", e);
            }
            return ZalriVioActivitySchemaDescriptor.Empty;
        }
    }
}
