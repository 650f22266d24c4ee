/*
 * Three-state answer: None means no answer yet, otherwise Yes or No.
 */
namespace CalnoRix.ZalriVio.Login
{
    public enum UserApprovedCommonConfigState
    {
        None,
        Yes,
        No
    }
}
