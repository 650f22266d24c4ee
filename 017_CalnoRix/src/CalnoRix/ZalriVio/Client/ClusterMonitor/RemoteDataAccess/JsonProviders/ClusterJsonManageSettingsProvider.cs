/*
 * Answers permission questions about a user by delegating to the authorization manager, which is
 * resolved once in the constructor. Each answer is wrapped in a response object instead of being
 * thrown. The two settings-permission methods share one pattern: reject a null or invalid user,
 * ask the manager, and map any exception to the general error code. The use and organization
 * permission checks map specific exception types to distinct SolveMonitorErrorCode values and
 * anything else to -1.
 */
using System;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Common.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    public class ClusterJsonManageSettingsProvider:IJsonManageSettingsProvider
    {

        private readonly IUserAuthorizationManager _aclProvider;

       
        public ClusterJsonManageSettingsProvider()
        {            
            _aclProvider = CalnoRix.Services.ServiceDirector.GetService<IUserAuthorizationManager>();
        }       

        #region IJsonManageSettingsProvider Members


        /// <summary>
        /// Returns the manage settings permission
        /// </summary>
        /// <param name="user">user</param>
        /// <returns></returns>
        public GetJsonManageSettingsPermissionsResponse HasManageSolvePermission(PrincipleContext user)
        {
            GetJsonManageSettingsPermissionsResponse jsonCommandResponse = new GetJsonManageSettingsPermissionsResponse();

            try
            {
                // A null or invalid user goes through the same catch as a manager failure, so the
                // caller sees success false, the message "user must be provided" and the general
                // error code.
                if (user==null || !user.IsValidUser())
                    throw new Exception("user must be provided");
                
                
                // data is assigned only when the check completes; on any failure it is left unset.
                jsonCommandResponse.data = new ManageSettingsPermissionsInfo()
                    {
                        IsAllowed = _aclProvider.HasManageSettingsPermission(user)
                    };

                jsonCommandResponse.success = true;


            }
            catch (Exception ex)
            {
                jsonCommandResponse.success = false;
                jsonCommandResponse.error = ex.Message;
                jsonCommandResponse.errorCode = Convert.ToInt32(SolVEGeneralErrors.GeneralError);
            }

            return jsonCommandResponse;
        }

        /// <summary>
        /// Returns the monitor manage permission
        /// </summary>
        /// <param name="user">user</param>
        /// <returns></returns>
        public GetJsonManageSettingsPermissionsResponse HasMonitorManagePermission(PrincipleContext user)
        {
            GetJsonManageSettingsPermissionsResponse jsonCommandResponse = new GetJsonManageSettingsPermissionsResponse();

            try
            {
                // Same guard and error mapping as HasManageSolvePermission; only the manager call
                // differs.
                if (user == null || !user.IsValidUser())
                    throw new Exception("user must be provided");


                jsonCommandResponse.data = new ManageSettingsPermissionsInfo()
                {
                    IsAllowed = _aclProvider.HasMonitorManagePermission(user)
                };

                jsonCommandResponse.success = true;


            }
            catch (Exception ex)
            {
                jsonCommandResponse.success = false;
                jsonCommandResponse.error = ex.Message;
                jsonCommandResponse.errorCode = Convert.ToInt32(SolVEGeneralErrors.GeneralError);
            }

            return jsonCommandResponse;
        }

        /// <summary>
        /// Returns the useSolve permission 
        /// </summary>
        /// <param name="userContext">user</param>
        /// <returns></returns>
        public UseSolveInfo HasUseSolvePermissions(PrincipleContext userContext)
        {
            // Upn and Email are read before the try, so an exception there, including one from a
            // null userContext, reaches the caller instead of becoming an error code.
            UseSolveInfo useSolveInfo = new UseSolveInfo() { Upn = userContext.GetUPN(), Email = userContext.GetEmail() };

            try
            {
                // Failing the permission check throws so the catch below maps it to
                // UseSolveNotAllowed.
                if (!_aclProvider.CheckUseSolvePermissions(userContext))
                    throw new EvaluationFailedException("userName=" + userContext.Username + " Name=" + userContext.Name + " Email=" + userContext.Email + " Roles=" + userContext.GetUserRolesString() + "  is not authorized to use SOLVE.");

                // Reached only when the check passes; every catch path leaves
                // HasUseSolvePermission unset.
                useSolveInfo.HasUseSolvePermission = true;
            }
            catch (GetDSUserFailedException)
            {
                useSolveInfo.Error = "Upn Evaluation Failed";
                useSolveInfo.ErrorCode = (int)SolveMonitorErrorCode.UpnEvaluationFailed;
            }
            catch (EvaluationFailedException)
            {
                useSolveInfo.Error = "Use Solve Not Allowed";
                useSolveInfo.ErrorCode = (int)SolveMonitorErrorCode.UseSolveNotAllowed;
            }
            catch (Exception ex)
            {
                useSolveInfo.Error = ex.Message;
                useSolveInfo.ErrorCode = -1;
            }

            return useSolveInfo;
        }

        /// <summary>
        /// Returns the permissions
        /// </summary>
        /// <param name="user">user</param>
        /// <param name="permissionId">permissionId</param>
        /// <returns></returns>
        public CheckOrganizationPermissionResponse CheckOrganizationPermission(PrincipleContext user, string permissionId)
        {
            var response = new CheckOrganizationPermissionResponse();

            try
            {
                // For an unrecognized permissionId, neither HasAccess nor an error code is set,
                // and the response returns with those values unset.
                if (CheckPermissionIsValid(permissionId))
                    response.HasAccess = _aclProvider.CheckPermissionsOnRootFolder(user, permissionId);
            }
            catch (GetDSUserFailedException)
            {
                response.ErrorMessage = "UPN is invalid";
                response.ErrorCode = (int)SolveMonitorErrorCode.DSUserNotFound;
            }
            catch (EvaluationFailedException)
            {
                response.ErrorMessage = "UPN evaluation failed";
                response.ErrorCode = (int)SolveMonitorErrorCode.UpnEvaluationFailed;
            }
            catch (Exception e)
            {
                response.ErrorMessage = e.Message;
                response.ErrorCode = -1;
            }

            return response;
        }

        #endregion

        /// <summary>
        /// check if valid permission
        /// </summary>
        /// <param name="permissionId">permissionId</param>
        /// <returns></returns>
        private bool CheckPermissionIsValid(string permissionId)
        {
            // A permission id counts as valid only when the policy factory maps it to a name
            // different from the id; an id that GetEntryName returns unchanged is treated as
            // unknown.
            return SecurityPolicyFactory.Instance.GetEntryName(permissionId) != permissionId;
        }
        
    }
}
