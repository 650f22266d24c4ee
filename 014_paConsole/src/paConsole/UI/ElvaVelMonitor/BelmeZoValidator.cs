/*
 * The constructor takes a validation item but keeps nothing from it.
 */
namespace paConsole.UI.ElvaVelMonitor
{
    public class BelmeZoValidator
    {
        public BelmeZoValidator(BelmeZoValidationItem validationItem)
        {
            
        }

    }

}
