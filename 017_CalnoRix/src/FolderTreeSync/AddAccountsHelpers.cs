/*
 * Static helpers for adding accounts: one turns a response status into an exception, and the other
 * checks a request's data-annotation attributes, throwing if any fail.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using ZalriVio.UserManagement.Contracts.AddAccounts.Request;
using ZalriVio.UserManagement.Contracts.AddAccounts.Response;

namespace FolderTreeSync
{
    internal class AddAccountsHelpers
    {
        public static void ThrowOnFailure(AddAccountsResponseData response)
        {
            switch (response.StatusCode)
            {
                case ZalriVio.UserManagement.Contracts.AddAccounts.Request.Enums.AddAccountStatusCode.Success:
                    return;
                case ZalriVio.UserManagement.Contracts.AddAccounts.Request.Enums.AddAccountStatusCode.UnknownError:
                    throw new InvalidOperationException(@"An unknown issue occurred while executing the request.");

                // Any status other than Success and UnknownError throws with the error message
                // carried by the response itself.
                default:
                    throw new InvalidOperationException(response.ErrorMessage);
            }
        }
        public static void ValidateRequest(AddAccountsRequestData request)
        {
            var context = new ValidationContext(request);
            var results = new List<ValidationResult>();
            // Passing true checks every validation attribute, not only Required ones, and all
            // failure messages are joined with spaces into one ArgumentException.
            if (!Validator.TryValidateObject(request, context, results, true))
            {
                throw new ArgumentException(String.Join(" ", results.Select(x => x.ErrorMessage)));
            }
        }
    }
}
