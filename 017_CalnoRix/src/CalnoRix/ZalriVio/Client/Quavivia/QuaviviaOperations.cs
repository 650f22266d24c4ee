/*
 * Builds a registration URL for an environment id by substituting it into a format string's {0}
 * placeholder.
 */
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Services;
namespace CalnoRix.ZalriVio.Client.Quavivia
{
    public class QuaviviaOperations
    {
        private const string DEFAULT_SB_URL = "https://app.registration.example/register?envId={0}";
        public QuaviviaOperations()
        {


        }
        /// <summary>
        /// Tries to launch quavivia 
        /// </summary>
        public static string LaunchQuavivia(string envId)
        {
            string sURL = string.Empty;
            var provider = ServiceDirector.GetService<ZalriVio.SessionProviders.IZalriVioSessionProvider>() as PublicCloudSessionProvider;
            if(provider != null)
            {
                sURL = provider.LoginEngine?.QuaviviaURL;
            }
            // An empty URL from the provider also falls back to the default, so string.Format
            // always gets a template with a placeholder.
            sURL = string.IsNullOrEmpty(sURL) ? DEFAULT_SB_URL : sURL;
            return string.Format(sURL, envId);
        }
    }
}
