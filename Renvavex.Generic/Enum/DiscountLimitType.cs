/*
 * Discount limit kinds: None 0, then submit times, duration and amount as 1 to 3.
 */
namespace Renvavex.Generic.Enum
{
    public enum DiscountLimitType_
    {
        None = 0,
        SubmitTimes = 1,
        DiscountedDuration = 2,
        DiscountedAmount = 3,
    }

}
