/*
 * Copies purchase details between a PurchaseInformation object and the attributes of one directory
 * entry. The private constants map each field to an attribute name: most are standard directory
 * attributes, and a few are custom sx-paum ones. SetInfo writes the fields one at a time through
 * SetADProp, which commits after each write. GetData reads the fields back through GetADProp and
 * converts them. SetInfo skips null input and wraps errors, but GetData does not check its entry.
 */
using System;
using System.DirectoryServices;
using License.WS.Shared.DataContracts;

namespace UserManagement.License
{
    public class PurchaseInfo
    {
        #region ===  Const private vars ===
        /// <summary>
        /// Attribute names used on the entry: the sx-paum ones are custom, the rest are standard
        /// names such as givenName for first name, sn for last name and l for city.
        /// </summary>
        static readonly private string Const_PROP_TransactionID     = "sx-paum-TransactionID";
        static readonly private string Const_PROP_FirstName         = "givenName";
        static readonly private string	Const_PROP_LastName         = "sn";
        static readonly private string	Const_PROP_Email            = "mail";
        static readonly private string	Const_PROP_Phone            = "telephoneNumber"; 
        static readonly private string	Const_PROP_Address          = "homePostalAddress"; 
        static readonly private string	Const_PROP_CompanyName      = "company"; 
        static readonly private string	Const_PROP_City             = "l"; 
        static readonly private string	Const_PROP_Country          = "co";
        static readonly private string	Const_PROP_State            = "st";
        static readonly private string	Const_PROP_Zip              = "postalCode";
        static readonly private string Const_PROP_CardHolderName    = "sx-paum-CardHolderName";
        static readonly private string Const_PROP_SubscriptionFee   = "sx-paum-SubscriptionFee";
        static readonly private string Const_PROP_TotalAmount       = "sx-paum-TotalAmount";
        static readonly private string Const_PROP_Quantity          = "sx-paum-Quantity";
        
        /// <summary>
        /// whenCreated is only read: GetData takes the purchase date from it and SetInfo never
        /// writes it, so the date is the entry's creation time as the directory records it.
        /// </summary>
        static readonly private string Const_PROP_PurchaseDate      = "whenCreated";
        

        #endregion

        #region ===  Constructor ===
        public PurchaseInfo() { }
        #endregion
        #region ===  Private Functions ===
        static private object GetADProp(DirectoryEntry oDE, string sPropName)
        {
            try
            {
                // Reads the attribute through InvokeGet; any failure is rethrown with a message
                // naming the attribute and the entry's path, and the original as its inner
                // exception.
                return oDE.InvokeGet(sPropName);
            }
            catch (Exception oEx)
            {
                throw new Exception("Unable to retrieve property '" + sPropName + "' for object '" + oDE.Path + "'.", oEx);
            }//end - try get prop
        }//func - GetADProp

        static private void SetADProp(DirectoryEntry oDE, string sPropName, object value)
        {
            // A null value, or one whose text is empty, clears the attribute instead of setting
            // it, so an empty field removes the stored value rather than storing an empty string.
            if (value == null || string.IsNullOrEmpty(Convert.ToString(value)))
            {
                oDE.Properties[sPropName].Clear();
            }
            else
            {
                oDE.InvokeSet(sPropName, new object[] {value});
            }
            // Committing here saves each property separately: SetInfo makes one commit per field,
            // so a failure partway leaves the earlier fields already stored.
            oDE.CommitChanges();

        }
        #endregion
        #region ===  Public Functions ===
        static public void SetInfo(DirectoryEntry oDE, PurchaseInformation purchaseData)
        {
            try
            {
                // A null entry or null data is a silent no-op, not an error.
                if (purchaseData == null ||oDE == null)
                    return;
                // Writes 15 fields in this order, and PurchaseDate is not one of them; any
                // exception is rethrown wrapped in a SetInfo message.
                SetADProp(oDE, Const_PROP_Address,          purchaseData.Address);
                SetADProp(oDE, Const_PROP_CardHolderName,   purchaseData.CardHolderName);
                SetADProp(oDE, Const_PROP_City,             purchaseData.City);
                SetADProp(oDE, Const_PROP_CompanyName,      purchaseData.CompanyName);
                SetADProp(oDE, Const_PROP_Country,          purchaseData.Country);
                SetADProp(oDE, Const_PROP_Email,            purchaseData.Email);
                SetADProp(oDE, Const_PROP_FirstName,        purchaseData.FirstName);
                SetADProp(oDE, Const_PROP_LastName,         purchaseData.LastName);
                SetADProp(oDE, Const_PROP_Phone,            purchaseData.Phone);
                SetADProp(oDE, Const_PROP_State,            purchaseData.State);
                SetADProp(oDE, Const_PROP_SubscriptionFee,  purchaseData.SubscriptionFee);
                SetADProp(oDE, Const_PROP_TotalAmount,      purchaseData.TotalAmount);
                SetADProp(oDE, Const_PROP_TransactionID,    purchaseData.TransactionID);
                SetADProp(oDE, Const_PROP_Zip,              purchaseData.Zip);
                SetADProp(oDE, Const_PROP_Quantity,         purchaseData.Quantity);
            }
            catch (Exception oEx)
            {
                throw new Exception("Error during SetInfo in PurchaseInfo.", oEx);
            }
        }//func SetInfo

        static public PurchaseInformation GetData(DirectoryEntry oDE)
        {
            PurchaseInformation purchaseInfo        = new PurchaseInformation();

            // Convert.ToString maps a null attribute value to an empty string, so string fields
            // come back empty rather than null.
            purchaseInfo.Address                    = Convert.ToString(GetADProp(oDE, Const_PROP_Address));
            purchaseInfo.City                       = Convert.ToString(GetADProp(oDE, Const_PROP_City));
            purchaseInfo.CompanyName                = Convert.ToString(GetADProp(oDE, Const_PROP_CompanyName));
            purchaseInfo.Country                    = Convert.ToString(GetADProp(oDE, Const_PROP_Country));
            purchaseInfo.Email                      = Convert.ToString(GetADProp(oDE, Const_PROP_Email));
            purchaseInfo.FirstName                  = Convert.ToString(GetADProp(oDE, Const_PROP_FirstName));
            purchaseInfo.LastName                   = Convert.ToString(GetADProp(oDE, Const_PROP_LastName));
            purchaseInfo.Phone                      = Convert.ToString(GetADProp(oDE, Const_PROP_Phone));
            purchaseInfo.State                      = Convert.ToString(GetADProp(oDE, Const_PROP_State));
            purchaseInfo.TransactionID              = Convert.ToString(GetADProp(oDE, Const_PROP_TransactionID));
            purchaseInfo.SubscriptionFee            = Convert.ToString(GetADProp(oDE, Const_PROP_SubscriptionFee));
            purchaseInfo.CardHolderName             = Convert.ToString(GetADProp(oDE, Const_PROP_CardHolderName));
            purchaseInfo.Zip                        = Convert.ToString(GetADProp(oDE, Const_PROP_Zip));
            // Quantity and PurchaseDate are parsed: a null value gives 0 and DateTime.MinValue,
            // while text that cannot be parsed throws.
            purchaseInfo.Quantity                   = Convert.ToInt32(GetADProp(oDE, Const_PROP_Quantity));
            purchaseInfo.PurchaseDate               = Convert.ToDateTime(GetADProp(oDE,Const_PROP_PurchaseDate));
            purchaseInfo.TotalAmount                = Convert.ToString(GetADProp(oDE, Const_PROP_TotalAmount));

            return purchaseInfo;
        }
        #endregion
    }//class
}
