/*
 * Four discount percent options numbered 1 to 4; 0 has no name.
 */
namespace Renvavex.Generic.Enum
{
    public enum DiscountPercentType
    {
        Floor05 = 1,
        Floor0 = 2,
        Ceil05 = 3,
        Ceil0 = 4,
    }
}
