using System.Drawing;
using CalnoRix.ZalriVio.Client;

namespace paConsole.UI.XenDesktop.UAG
{
    /// <summary>
    /// One access gateway as a row of the gateway list: its settings and the result of its last
    /// connection test.
    /// </summary>
    public class HorizonGatewayData
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Address { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// Starts as Skip, which shows no icon until a test runs.
        /// </summary>
        public eTestState TestStatus { get; set; } = eTestState.Skip;

        public string ErrorDescription { get; set; }

        public Image StatusImage
        {
            get
            {
                switch (TestStatus)
                {
                    case eTestState.Waiting:
                        return Properties.Resources.Waiting_16;
                    case eTestState.Success:
                        return Properties.Resources.Vi;
                    case eTestState.Failed:
                        return Properties.Resources.Deny2_16;
                }

                return null;
            }
        }
    }
}
