namespace AzureCloud.API.Models.VirtualMachines {
    /// <summary>
    /// Plan class
    /// </summary>
    public class Plan {
        /// <summary>
        /// Constructor
        /// </summary>
        public Plan() { }
        #region Properties
        /// <summary>
        /// Gets or sets plan name
        /// </summary>
        public string Name { get { return _name; } set { _name = value; } }
        /// <summary>
        /// Gets or sets plan product
        /// </summary>
        public string Product { get { return _product; } set { _product = value; } }
        /// <summary>
        /// Gets or sets plan promotion code
        /// </summary>
        public string PromotionCode { get { return _promotionCode; } set { _promotionCode = value; } }
        /// <summary>
        /// Gets or sets plan publisher
        /// </summary>
        public string Publisher { get { return _publisher; } set { _publisher = value; } }
        #endregion
        #region Data
        /// <summary>
        /// All four plan fields are plain strings that default to null. A null Plan object and a
        /// Plan with all fields null should both be handled.
        /// </summary>
        private string _name;
        private string _product;
        /// <summary>
        /// PromotionCode is commonly left unset even when the other plan fields are present.
        /// </summary>
        private string _promotionCode;
        private string _publisher;
        #endregion
    }
}
