/*
 * Describes one interception rule: a regular-expression path pattern, flags for which kinds of
 * change (update, add, remove) it covers, and slots for a result and an error. MatchExpression
 * tests a path against the pattern and turns any failure into a logged error and a false result.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;

namespace CalnoRix.Configuration.Services.Interception
{
    public class InterceptedUpdate
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public InterceptedUpdate()
        {
        }

        #region properties

        public string PathPattern { get; set; }
        public UpdateStatus Result { get; set; }
        public string Error { get; set; }
        public bool ShouldInterceptOnUpdate { get; set; }
        public bool ShouldInterceptOnAdd { get; set; }
        public bool ShouldInterceptOnRemove { get; set; }
        #endregion

        public bool MatchExpression(string expression)
        {
            try
            {
                // The pattern is compiled anew on each call; a null or malformed PathPattern
                // throws here and lands in the catch.
                Regex pattern = new Regex(PathPattern);

                // IsMatch is unanchored, so the pattern "Db" matches "Config/DbSettings" unless
                // PathPattern uses ^ and $; a null expression throws and is caught below.
                return pattern.IsMatch(expression);
            }
            catch (Exception exception)
            {
                logger.Error("Error during check if configuration element path match interception pattern.",exception);
            }

            // Reached only after an exception, so an error and a non-match both give false.
            return false;
        }
    }
}
