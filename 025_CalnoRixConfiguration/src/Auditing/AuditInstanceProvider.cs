namespace CalnoRix.Configuration.Auditing
{
    /// <summary>
    /// Singleton auditing provider
    /// </summary>
    public sealed class AuditInstanceProvider
    {
        // Instance
        private static volatile IAuditProvider provider = null;

        private AuditInstanceProvider()
        {
        }
        private static object sync = new object();

        /// <summary>
        /// Returns current audit intsance provider
        /// </summary>
        public static IAuditProvider Current
        {
            get
            {
                if (provider == null)
                {
                    lock (sync)
                    {
                        if (provider == null)
                            provider = new EmptyProvider();
                    }
                }
                return provider;
            }
        }

        /// <summary>
        /// Sets current audit provider instance
        /// </summary>
        public static void SetProvider(IAuditProvider provdier)
        {
            AuditInstanceProvider.provider = provdier;
        }
    }

    /// <summary>
    /// Default empty audit message
    /// </summary>
    public class EmptyProvider : IAuditProvider
    {
        #region IAuditProvider Members

        /// <summary>
        /// Sends an audit message
        /// </summary>
        /// <param name="message"></param>
        public void Send(AuditMessage message)
        {
        }

        #endregion
    }
}
