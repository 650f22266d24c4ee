/*
 * Turns add-account outcomes into exceptions. Normal accepts only a success status from a
 * response, and DataValidation runs the data-annotation checks on a request's data.
 */
using ZalriVio.UserManagement.Contracts.AddAccounts.Request;
using ZalriVio.UserManagement.Contracts.AddAccounts.Request.Enums;
using ZalriVio.UserManagement.Contracts.AddAccounts.Response;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace ZalriVio.Core.Client.Utils
{
    internal class HandleAddAccountResponseDataHelper
    {
        /// <summary>
        /// Success returns quietly. Unknown throws a fixed message, and any other status throws
        /// with the response's own ErrorMessage text.
        /// </summary>
        public static void Normal(AddAccountsResponseData responseData)
        {
            switch (responseData.StatusCode)
            {
                case AddAccountStatusCode.Success:
                    return;
                case AddAccountStatusCode.Unknown:
                    throw new InvalidOperationException("An unknown issue occurred while executing the request.");
                default:
                    throw new InvalidOperationException(responseData.ErrorMessage);
            }
        }

        public static void DataValidation(AddAccountsRequestData data)
        {
            var validationContext = new ValidationContext(data);
            var validationResults = new System.Collections.Generic.List<ValidationResult>();
            // With validateAllProperties set, every annotation is checked, not only Required. All
            // failure messages are joined with spaces into one ArgumentException.
            bool isValid = Validator.TryValidateObject(data, validationContext, validationResults, validateAllProperties: true);

            if (!isValid)
            {
                throw new ArgumentException(string.Join(" ", validationResults.Select(vr => vr.ErrorMessage)));
            }
        }
    }
}
