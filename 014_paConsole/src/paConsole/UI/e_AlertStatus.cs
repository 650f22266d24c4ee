/*
 * Alert states with explicit values 0 to 3, None being the default.
 */
namespace paConsole.UI
{
    public enum e_AlertStatus
    {
        None = 0,
        AddComputersToUntilRegister = 1,
        LessThanPromotionConditionValue = 2,
        GetYourFreeTShirt = 3
    }
}
