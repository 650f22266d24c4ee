/*
 * Carries the outcome of a trigger filter check: IsValid, which defaults to false, and a Message
 * that the validators fill only on failure and that otherwise stays null.
 */
namespace CalnoRix.ZalriVio.Client.IcidentsTriggers.ServicesTriggerValidator
{
    /// <summary>
    /// class which holds validation infromation.
    /// </summary>
    public class ValidationResult
	{
        private bool _isValid;
        private string _msessage;

        public ValidationResult() { }

        public bool IsValid
        {
            get
            {
                return _isValid;
            }

            set
            {
                _isValid = value;
            }
        }

        public string Message
        {
            get
            {
                return _msessage;
            }

            set
            {
                _msessage = value;
            }
        }
        
    }
}
