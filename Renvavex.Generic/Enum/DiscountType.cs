/*
 * Discount kinds: price 1, minutes 2, business type 3.
 */
namespace Renvavex.Generic.Enum
{
    public enum DiscountType
    {
        Price = 1,
        Minutes = 2,
        BusinessType = 3,
    }

}
